/*
 * Scores a logged out-and-back move from six channels of sampled data. SixChannelBasedEval scans
 * one tracked channel for threshold crossings on the way out and back. It differences that channel
 * to find acceleration, constant-velocity and deceleration sub-phases. It then runs
 * AnalyzeSingleAxis over eleven windows for each of channels 1 to 5, saves each channel's results
 * in AllEvals and writes them as one tab-separated row to that channel's log file. Scores come
 * from the entire-range extremes of channels 3 to 5 and the idle spread of channel 2.
 */
using System;
using System.Collections.Generic;
using IXTELIX;
using System.IO;
using System.Linq;

namespace IXTELIX
{
    internal class DynamicPerfEval
    {
        /// <summary>
        /// Reads channels 0 to 5 and loggedDataTypes entries 1 to 5, all indexed up to the first
        /// channel's length; any exception yields overall score -1.
        /// </summary>
        public static DynamicTestResults SixChannelBasedEval(List<double[]> inputPositions, List<LOGGEDMOTIONTYPES> loggedDataTypes, DynamicMotionSettings userPath, string logPath = "", DynamicTestType testType = DynamicTestType.GENERAL, DynamicMotionDirection motionDirection = DynamicMotionDirection.X)
        {
            try
            {
                // Indexs relative to the current evaluation endpoints
                int startCapture = -1;
                // -1 marks a boundary not yet found; the scan sets them in order, each only on
                // samples after the previous one was set.
                int endIdle = -1;
                int startMotion = -1;
                int endMotion = -1;
                int startMotion2 = -1;
                int endMotion2 = -1;
                int finishedCapturing = -1;
                int raise = -1;
                int startEndCheck = -1;
                int finishEndCheck = -1;

                int num = inputPositions[0].Length;

                // Calculate the derivatives of the position curve (velocity and acceleration)
                double[] velocity = new double[inputPositions[0].Length]; // velocity uses the numerical derivative of position
                double[] acceleration = new double[inputPositions[0].Length];   // acceleration derivative of velocity
                double startCheck, endCheck;
                int FirstAxis;
                
                // Every type tracks channel 0 for X or channel 1 for Y; CGZ uses the second path
                // coordinates, the others the first.
                switch (testType) // clunky, but specify the endpoints and first and/or second run of motion start and end
                {
                    case DynamicTestType.CGXY:
                        if (motionDirection == DynamicMotionDirection.X)
                        {
                            FirstAxis = 0;
                            startCheck = userPath.StartingXm;
                            endCheck = userPath.EndingXm;
                        }
                        else
                        {
                            FirstAxis = 1;
                            startCheck = userPath.StartingYm;
                            endCheck = userPath.EndingYm;
                        }
                        break;
                    case DynamicTestType.CGZ:
                        if (motionDirection == DynamicMotionDirection.X)
                        {
                            FirstAxis = 0;
                            startCheck = userPath.StartingXm2;
                            endCheck = userPath.EndingXm2;
                        }
                        else
                        {
                            FirstAxis = 1;
                            startCheck = userPath.StartingYm2;
                            endCheck = userPath.EndingYm2;
                        }
                        break;
                    default:
                        FirstAxis = 0;
                        if (motionDirection == DynamicMotionDirection.X)
                        {
                            startCheck = userPath.StartingXm;
                            endCheck = userPath.EndingXm;
                        }
                        else
                        {
                            FirstAxis = 1;
                            startCheck = userPath.StartingYm;
                            endCheck = userPath.EndingYm;
                        }
                        break;
                }

                // compute the velocity and acceleration, and check for the data indexes to peak at
                for (int i = 0; i < num; i++)
                {
                    // first verify the starting point of the capture, we'll need to do at least a small segment of idle
                    if (startCapture < 0)
                    {
                        // startCapture is always 0, so the first idle window always begins at the
                        // first sample.
                        startCapture = 0;
                    }

                    // calculate the starting point of motion
                    if (startMotion < 0)
                    {
                        // Example with the default X path: the first sample above 0.06001 becomes
                        // startMotion, and endIdle sits 10 samples earlier; if motion starts
                        // before sample 10, the idle window has no positive length.
                        if (inputPositions[FirstAxis][i] > (startCheck + 0.00001))
                        {
                            endIdle = i - 10;
                            startMotion = i;
                        }
                    }
                    else if (endMotion < 0)
                    {
                        // With the default path, this is the first later sample above 0.41999; the
                        // return leg then runs from below that threshold back to below the start
                        // threshold.
                        if (inputPositions[FirstAxis][i] > (endCheck - 0.00001))
                        {
                            endMotion = i;
                        }
                    }
                    else if (startMotion2 < 0)
                    {
                        if (inputPositions[FirstAxis][i] < (endCheck - 0.00001))
                        {
                            startMotion2 = i;
                        }
                    }
                    else if (endMotion2 < 0)
                    {
                        if (inputPositions[FirstAxis][i] < (startCheck + 0.00001))
                        {
                            endMotion2 = i;
                        }
                    }
                    else if (finishedCapturing < 0)
                    {
                        // One sample after the return leg ends, the second idle window is set to
                        // start 75 samples later if that fits, or at endMotion2 otherwise, and
                        // runs to the last sample.
                        if ((endMotion2 + 75) < num)
                        {
                            finishedCapturing = endMotion2 + 75;
                        }
                        else
                        {
                            finishedCapturing = endMotion2;
                        }
                        raise = num - 1;
                    }
                    else if (startEndCheck < 0)
                    {
                        // On the next sample, the entire-range window trims 10 samples at each end
                        // when there are more than 50 samples, and otherwise spans all of them.
                        if (num > 50)
                        {
                            startEndCheck = 10;
                            finishEndCheck = num - 10;
                        }
                        else
                        {
                            startEndCheck = 0;
                            finishEndCheck = num - 1;
                        }
                    }

                    if (i > 0)
                    {
                        // Backward difference divided by 0.001, so a step of 0.00002 gives 0.02;
                        // only the tracked channel is differentiated.
                        velocity[i] = (inputPositions[FirstAxis][i] - inputPositions[FirstAxis][i - 1]) / 0.001;
                    }
                    else
                    {
                        velocity[0] = 0;
                    }

                    // Acceleration needs two velocities, so it starts at index 2; the leading
                    // entries are zeroed while i is 0 or 1.
                    if (i > 1)
                    {
                        acceleration[i] = (velocity[i] - velocity[i - 1]) / 0.001;
                    }
                    else
                    {
                        acceleration[0] = 0;
                        acceleration[1] = 0;
                    }
                }

                // verify that all relevant indexes have been populated
                if (startMotion < 0 || endMotion < 0 || startMotion2 < 0 || endMotion2 < 0)
                {
                    // Without both full legs there are no windows to score, so the result keeps
                    // its default overall score of 0.
                    return new DynamicTestResults();
                }

                // check for acceleration endpoints
                int accel1 = -1;
                // In each leg, accel marks the first sample whose acceleration magnitude exceeds
                // 0.000001, constVel the next one below it, and deaccel the next one above it
                // again.
                int constVel1 = -1;
                int deaccel1 = -1;
                int accel2 = -1;
                int constVel2 = -1;
                int deaccel2 = -1;
                for (int i = startMotion; i < endMotion; i++)
                {
                    if (accel1 < 0)
                    {
                        if (Math.Abs(acceleration[i]) > 0.000001)
                        {
                            accel1 = i;
                        }
                    }
                    else if (constVel1 < 0)
                    {
                        if (Math.Abs(acceleration[i]) < 0.000001)
                        {
                            constVel1 = i;
                        }
                    }
                    else if (deaccel1 < 0)
                    {
                        if (Math.Abs(acceleration[i]) > 0.000001)
                        {
                            deaccel1 = i;
                        }
                    }
                }

                for (int i = startMotion2; i < endMotion2; i++)
                {
                    if (accel2 < 0)
                    {
                        if (Math.Abs(acceleration[i]) > 0.000001)
                        {
                            accel2 = i;
                        }
                    }
                    else if (constVel2 < 0)
                    {
                        if (Math.Abs(acceleration[i]) < 0.000001)
                        {
                            constVel2 = i;
                        }
                    }
                    else if (deaccel2 < 0)
                    {
                        if (Math.Abs(acceleration[i]) > 0.000001)
                        {
                            deaccel2 = i;
                        }
                    }
                }

                // Perform abasic evaluation for all of the derivatives and according to the phases
                List<EvaluationResults[]> AllEvals = new List<EvaluationResults[]>(); // first axis, second axis...x, xdot, xddot...y, ydot, yddot....z, zdot, zddot..etc
                // DataEvals is overwritten for each channel; indexes 0 to 10 are the window order
                // used in the log.
                EvaluationResults[] DataEvals = new EvaluationResults[11];

                // create a set of output log file strings
                string[] strLogFiles = new string[5];
                // Log file k belongs to channel k+1 and is named from loggedDataTypes[k+1].
                for (int logcount = 0; logcount < 5; logcount++)
                {
                    if (logPath == "")
                    {

                        // The default name sits in a fixed desktop subfolder and has colons in the
                        // time turned into dots, because Windows file names may not contain
                        // colons. A non-empty logPath is joined as plain text, so it needs its own
                        // trailing separator.
                        strLogFiles[logcount] = Environment.GetFolderPath(Environment.SpecialFolder.Desktop)
                            + @"\LantaViaLogs\" + "AnalysisFrom" + DateTime.Now.ToShortDateString()
                            + "-" + DateTime.Now.ToString("HH:mm:ss").Replace(":", ".") + "-"
                            + loggedDataTypes[logcount + 1].ToString() + ".txt";
                    }
                    else
                    {
                        strLogFiles[logcount] = logPath + "Analysis Data " + loggedDataTypes[logcount + 1].ToString() + ".txt";
                    }
                }

                // Channels 1 to 5 are analyzed, all cut at the indexes found on the tracked
                // channel; channel 0 is not analyzed.
                for (int n = 1; n < 6; n++)
                {
                    DataEvals[0] = AnalyzeSingleAxis(inputPositions[n], startCapture, endIdle);
                    DataEvals[0].ResultName = "Idle";
                    DataEvals[1] = AnalyzeSingleAxis(inputPositions[n], startMotion, endMotion);
                    DataEvals[1].ResultName = "1st Motion";
                    DataEvals[2] = AnalyzeSingleAxis(inputPositions[n], accel1, constVel1);
                    DataEvals[2].ResultName = "1st Motion Accel";
                    DataEvals[3] = AnalyzeSingleAxis(inputPositions[n], constVel1, deaccel1);
                    DataEvals[3].ResultName = "1st Motion Constant V";
                    DataEvals[4] = AnalyzeSingleAxis(inputPositions[n], deaccel1, endMotion);
                    DataEvals[4].ResultName = "1st Motion Deaccel";
                    DataEvals[5] = AnalyzeSingleAxis(inputPositions[n], startMotion2, endMotion2);
                    DataEvals[5].ResultName = "2nd Motion";
                    DataEvals[6] = AnalyzeSingleAxis(inputPositions[n], accel2, constVel2);
                    DataEvals[6].ResultName = "2nd Motion Accel";
                    DataEvals[7] = AnalyzeSingleAxis(inputPositions[n], constVel2, deaccel2);
                    DataEvals[7].ResultName = "2nd Motion Constant V";
                    DataEvals[8] = AnalyzeSingleAxis(inputPositions[n], deaccel2, endMotion2);
                    DataEvals[8].ResultName = "2nd Motion Deaccel";
                    DataEvals[9] = AnalyzeSingleAxis(inputPositions[n], finishedCapturing, raise);
                    DataEvals[9].ResultName = "2nd Idle";
                    DataEvals[10] = AnalyzeSingleAxis(inputPositions[n], startEndCheck, finishEndCheck);
                    DataEvals[10].ResultName = "Entire Range";
                    // ToArray copies the structs, so each channel keeps its own results after
                    // DataEvals is overwritten; AllEvals[k] holds channel k+1.
                    AllEvals.Add(DataEvals.ToArray());

                    string logLines = "";

                    // add header strings if necessary
                    if (!File.Exists(strLogFiles[n - 1]))
                    {
                        // The header is added only when the file does not exist yet: five column
                        // names per window, 55 in all.
                        for (int k = 0; k < 11; k++)
                        {
                            logLines += DataEvals[k].ResultName + ":Max" + System.Convert.ToChar(9) + DataEvals[k].ResultName + ":Min" + System.Convert.ToChar(9) + DataEvals[k].ResultName + ":Mean" + System.Convert.ToChar(9);
                            logLines += DataEvals[k].ResultName + ":RMS(mean)" + System.Convert.ToChar(9) + DataEvals[k].ResultName + ":RMS(delta)" + System.Convert.ToChar(9);
                        }
                        logLines += "\n";
                    }


                    // Each window adds Max, Min, Mean, RMSMean and RMSDelta, each followed by a
                    // tab, in header order.
                    for (int k = 0; k < 11; k++)
                    {
                        logLines += DataEvals[k].Max + "" + string.Format("{0}{1}", System.Convert.ToChar(9), DataEvals[k].Min);
                        logLines += System.Convert.ToChar(9) + string.Format("{0}{1}", DataEvals[k].Mean, System.Convert.ToChar(9));
                        logLines += string.Format("{0}{1}{2}{1}", DataEvals[k].RMSMean, System.Convert.ToChar(9), DataEvals[k].RMSDelta);
                    }

                    FileWriter.SaveStringsToFile(strLogFiles[n - 1], new string[] { logLines }, false);
                }

                double idleRMS, score, score1, score2;
                double[] ranges = new double[3];
                double[] RMSs = new double[3];
                double[] peakValues = new double[3];

                // AllEvals 3, 4 and 2 are channels 4, 5 and 3; their entire-range Min and Max feed
                // the performance score.
                ranges[0] = AllEvals[3][10].Min;
                RMSs[0] = Math.Max(AllEvals[3][1].RMSDelta, AllEvals[3][5].RMSDelta);
                peakValues[0] = AllEvals[3][10].Max;

                ranges[1] = AllEvals[4][10].Min;
                RMSs[1] = Math.Max(AllEvals[4][1].RMSDelta, AllEvals[4][5].RMSDelta);
                peakValues[1] = AllEvals[4][10].Max;

                ranges[2] = AllEvals[2][10].Min;
                RMSs[2] = Math.Max(AllEvals[2][1].RMSDelta, AllEvals[2][5].RMSDelta);
                peakValues[2] = AllEvals[2][10].Max;


                // Each extreme costs its square times one million; with every Min at -0.005 and
                // every Max at 0.01, each channel costs 125, leaving 2000 - 375 = 1625.
                score = 2000;
                for (int i = 0; i < 3; i++)
                {
                    score -= (ranges[i] * ranges[i] * 1000000);
                    score -= (peakValues[i] * peakValues[i] * 1000000);
                }

                // Takes the larger of the idle spreads before and after the moves on channel 2; an
                // RMSDelta of 0.02 costs 400 and gives 1600.
                idleRMS = Math.Max(AllEvals[1][0].RMSDelta, AllEvals[1][9].RMSDelta);
                score1 = 2000;
                score1 -= (idleRMS * idleRMS * 1000000);

                // GENERAL gives overall 1 with both scores. CGXY and CGZ add the scores unless the
                // sum is not positive while the stability score is; then both scores become 0 with
                // overall 1. Other types give overall 1 alone. Casts truncate toward zero.
                switch (testType)
                {
                    case DynamicTestType.GENERAL:
                        return new DynamicTestResults(1, (int)score, (int)score1);
                    case DynamicTestType.CGXY:
                    case DynamicTestType.CGZ:
                        score2 = (score + score1);
                        if (score2 <= 0 && score1 > 0)
                        {
                            return new DynamicTestResults(1, 0, 0);
                        }
                        else
                        {
                            return new DynamicTestResults((int)(score2), (int)score, (int)score1);
                        }
                    default: return new DynamicTestResults(1);
                }
            }
            catch (Exception)
            {
                return new DynamicTestResults(-1);
            }
        }

        /// <summary>
        /// CompletedEval is false when the window's sample count is not positive, and every other
        /// value is then left at zero.
        /// </summary>
        private struct EvaluationResults
        {
            public bool CompletedEval { get; set; }
            public double Max { get; set; }
            public double Min { get; set; }
            public double Mean { get; set; }
            public double RMSMean { get; set; }
            public double RMSDelta { get; set; }
            public string ResultName { get; set; }
        }

        /// <summary>
        /// Sums run from startingPos up to but not including endingPos and are divided by endingPos
        /// - startingPos. For example, values 2 and 4 in a window from 0 to 2 give Mean 3 and
        /// RMSMean about 3.16.
        /// </summary>
        private static EvaluationResults AnalyzeSingleAxis(double[] inputPositions, int startingPos, int endingPos)
        {
            EvaluationResults result;
            result = new EvaluationResults();
            double runtotal = 0;
            double squaredtotal = 0;
            double DeltaTotal = 0;

            int samples = startingPos < 0 ? 0 : endingPos - startingPos;
            if (samples > 0)
            {
                result.Max = inputPositions[startingPos];
                result.Min = inputPositions[startingPos];
                // do a baisc loop through to analyze the data
                for (int i = startingPos; i < endingPos; i++)
                {
                    if(inputPositions[i] > result.Max)
                    {
                        result.Max = inputPositions[i];
                    }

                    if(inputPositions[i] < result.Min)
                    {
                        result.Min = inputPositions[i];
                    }

                    DeltaTotal += inputPositions[i];

                    squaredtotal += (inputPositions[i] * inputPositions[i]);
                }

                result.Mean = DeltaTotal / samples;
                result.RMSMean = Math.Sqrt(squaredtotal / samples);

                // calculate the delta RMS
                for (int i = startingPos; i < endingPos; i++)
                {
                    // This pass has to follow the first because it needs Mean: RMSDelta measures
                    // deviation from Mean, while RMSMean measures it from zero.
                    runtotal += (inputPositions[i] - result.Mean) * (inputPositions[i] - result.Mean);
                }

                result.RMSDelta = Math.Sqrt(runtotal / samples);
                result.CompletedEval = true;
                return result;
            }
            else // if the sample window isn't positive, we can't evaluate anything
            {
                result.CompletedEval = false;
                return result;
            }
        }
    }
}
