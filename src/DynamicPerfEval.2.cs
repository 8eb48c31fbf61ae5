using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Granite;

namespace IXTELIX
{
    //===============================================================================================================
    class DynamicPerfEval
    {
        private const double RoughDistThreshold = 1e-05;
        private const int IdleDataOffset = 10;
        private const int Idle2DataOffset = 75;
        private const double AccelBumpUpVelocity = 1e-06;
        private const double ConstVelocityTarget = 1e-06;
        private const double CyclePeriod = 0.001;

        private struct EvaluationResults
        {
            public bool CompletedEval { get; set; }
            public double Max { get; set; }
            public double Min { get; set; }
            //Each axis has these measurements to compare
            public double Mean { get; set; }
            public double RMSMean { get; set; }
            public double RMSDelta { get; set; }
            public string ResultName { get; set; }
        }

        //-----------------------------------------------------------------------------------------------------------
        //the six channel eval was design to Jump from a start to an end position and then jump back to a start position
        //  where the time usually doesn't match
        //-----------------------------------------------------------------------------------------------------------
        public static DynamicTestResults SixChannelBasedEval(List<double[]> inputPositions, List<LOGGEDMOTIONTYPES> loggedDataTypes,
            DynamicMotionSettings userPath, string logPath = "", 
            DynamicTestType testType = DynamicTestType.GENERAL, 
            DynamicMotionDirection motionDirection = DynamicMotionDirection.X)
        {
            try
            {
                const int cnCmdPosAxis1 = 1;
                const int cnCmdPosAxis2 = 2;

                int nIdleStart = -1;
                int nIdleEnd = -1;
                int nEvalMotionStart = -1;
                int nEvalMotionEnd = -1;
                int nEval2MotionStart = -1;
                int nEval2MotionEnd = -1;
                int nEval2IdleStart = -1;
                int nEval2IdleEnd = -1;

                int nOverallIdleStart = -1;
                int nOverallIdleEnd = -1;

                int nEval1AccelStart = -1;
                int nEval1AccelEnd = -1;
                int nEval1DeaccelStart = -1;
                int nEval2AccelStart = -1;
                int nEval2AccelEnd = -1;
                int nEval2DeaccelStart = -1;

                int nNumOfDataPoints = inputPositions[0].Length;
                double[] dLogPositionDeltas = new double[inputPositions[0].Length];   // first derivitive of position measurements
                double[] dLogVelocityDeltas = new double[inputPositions[0].Length];   // second derivitive of position measurements

                //both axis use the same SW, parameterize the start and end based on the axis
                double dCalcMotionStart;
                double dCalcMotionEnd;
                int motionArrayPosnIndex = 0;

                switch (testType)
                {
                    case DynamicTestType.CGXY:
                        if (motionDirection == DynamicMotionDirection.X)
                        {
                            motionArrayPosnIndex = cnCmdPosAxis1 - 1;
                            dCalcMotionStart = userPath.StartingXm;
                            dCalcMotionEnd = userPath.EndingXm;
                        }
                        else
                        {
                            motionArrayPosnIndex = cnCmdPosAxis2 - 1;
                            dCalcMotionStart = userPath.StartingYm;
                            dCalcMotionEnd = userPath.EndingYm;
                        }
                        break;
                    case DynamicTestType.CGZ:
                        if (motionDirection == DynamicMotionDirection.X)
                        {
                            motionArrayPosnIndex = cnCmdPosAxis1 - 1;
                            dCalcMotionStart = userPath.StartingXm2;
                            dCalcMotionEnd = userPath.EndingXm2;
                        }
                        else
                        {
                            motionArrayPosnIndex = cnCmdPosAxis2 - 1;
                            dCalcMotionStart = userPath.StartingYm2;
                            dCalcMotionEnd = userPath.EndingYm2;
                        }
                        break;
                    case DynamicTestType.GENERAL:
                    default:
                        if (motionDirection == DynamicMotionDirection.X)
                        {
                            dCalcMotionStart = userPath.StartingXm;
                            dCalcMotionEnd = userPath.EndingXm;
                        }
                        else
                        {
                            dCalcMotionStart = userPath.StartingYm;
                            dCalcMotionEnd = userPath.EndingYm;
                            motionArrayPosnIndex = cnCmdPosAxis2 - 1;
                        }
                        break;
                }

                //-------------------------------------------------------------------------------
                // Main Eval Loop
                //-------------------------------------------------------------------------------
                for (int i = 0; i < nNumOfDataPoints; i++)
                {
                    //#########################################################
                    //State Graders
                    //#########################################################
                    if (nIdleStart < 0)
                    {
                        nIdleStart = 0;
                    }

                    if (nEvalMotionStart < 0)
                    {
                        if (inputPositions[motionArrayPosnIndex][i] > (dCalcMotionStart + RoughDistThreshold))
                        {
                            nIdleEnd = i - IdleDataOffset;
                            nEvalMotionStart = i;
                        }
                    }
                    else if (nEvalMotionEnd < 0)
                    {
                        if (inputPositions[motionArrayPosnIndex][i] > (dCalcMotionEnd - RoughDistThreshold))
                        {
                            nEvalMotionEnd = i;
                        }
                    }
                    else if (nEval2MotionStart < 0)
                    {
                        if (inputPositions[motionArrayPosnIndex][i] < (dCalcMotionEnd - RoughDistThreshold))
                        {
                            nEval2MotionStart = i;
                        }
                    }
                    //find 2nd idle by noting when the position is back to dCalcMotionStart 
                    else if (nEval2MotionEnd < 0)
                    {
                        if (inputPositions[motionArrayPosnIndex][i] < (dCalcMotionStart + RoughDistThreshold))
                        {
                            nEval2MotionEnd = i;
                        }
                    }
                    else if (nEval2IdleStart < 0)
                    {
                        if (nEval2MotionEnd + Idle2DataOffset < nNumOfDataPoints)
                        {
                            nEval2IdleStart = nEval2MotionEnd + Idle2DataOffset;
                        }
                        else
                        {
                            nEval2IdleStart = nEval2MotionEnd;
                        }
                        nEval2IdleEnd = nNumOfDataPoints - 1;
                    }
                    else if (nOverallIdleStart < 0)
                    {
                        //to make sure that we didn't start at the beginning, 
                        //check that we have at least 50 values to chop off the first and last 10
                        if (nNumOfDataPoints > 50)
                        {
                            nOverallIdleStart = IdleDataOffset;
                            nOverallIdleEnd = nNumOfDataPoints - IdleDataOffset;
                        }
                        else
                        {
                            nOverallIdleStart = 0;
                            nOverallIdleEnd = nNumOfDataPoints - 1;
                        }
                    }

                    //#########################################################
                    //Set derived values of position and velocity data based on the logged position values
                    //#########################################################
                    if (i > 0)
                    {
                        //position deltas
                        dLogPositionDeltas[i] = (inputPositions[motionArrayPosnIndex][i] - inputPositions[motionArrayPosnIndex][i - 1]) / CyclePeriod;
                    }
                    else
                    {
                        dLogPositionDeltas[0] = 0;
                    }

                    if (i > 1)
                    {
                        //velocity deltas  
                        dLogVelocityDeltas[i] = (dLogPositionDeltas[i] - dLogPositionDeltas[i - 1]) / CyclePeriod;
                    }
                    else
                    {
                        dLogVelocityDeltas[0] = 0;
                        dLogVelocityDeltas[1] = 0;
                    }
                }

                //if all the states weren't detected, return an error since we can't do a proper eval
                //Need: Idle , 1st Motion, 2nd Motion, 2nd Idle
                if (nEvalMotionStart < 0 || nEvalMotionEnd < 0 || nEval2MotionStart < 0 || nEval2MotionEnd < 0)
                {
                    return new DynamicTestResults();    // n/a
                }

                //#########################################################
                //State Detection to find the Acceleration, 
                //                              constant mid-range velocity
                //                          and Deaccelration substates
                //#########################################################
                
                //-------------------------------------------------------------------------------
                // first motion velocity detection and parameterization
                //-------------------------------------------------------------------------------
                for (int i = nEvalMotionStart; i < nEvalMotionEnd; i++)
                {
                    if (nEval1AccelStart < 0)
                    {
                        //look for the first bump up (significant up tick) in the derived velocity from dLogVelocityDeltas[]
                        if(Math.Abs(dLogVelocityDeltas[i]) > AccelBumpUpVelocity)
                        {
                            nEval1AccelStart = i;
                        }
                    }
                    else if (nEval1AccelEnd < 0)
                    {
                        //look for the constant mid-range velocity where acceleration is 0, 
                        //Keep in mind the signals aren't perfect so it might reach 0, then have some noise around zero
                        if (Math.Abs(dLogVelocityDeltas[i]) < ConstVelocityTarget)
                        {
                            nEval1AccelEnd = i;
                        }
                    }
                    else if (nEval1DeaccelStart < 0)
                    {
                        //look for the deaccel start where we start the next bump up in the derived velocity
                        if (Math.Abs(dLogVelocityDeltas[i]) > AccelBumpUpVelocity)
                        {
                            nEval1DeaccelStart = i;
                        }
                    }
                }

                //-------------------------------------------------------------------------------
                //  second motion velocity detection and parameterization
                //-------------------------------------------------------------------------------
                for (int i = nEval2MotionStart; i < nEval2MotionEnd; i++)
                {
                    if (nEval2AccelStart < 0)
                    {
                        //look for the first bump up (significant up tick) in the derived velocity from dLogVelocityDeltas[]
                        if (Math.Abs(dLogVelocityDeltas[i]) > AccelBumpUpVelocity)
                        {
                            nEval2AccelStart = i;
                        }
                    }
                    else if (nEval2AccelEnd < 0)
                    {
                        //look for the constant mid-range velocity where acceleration is 0, 
                        //Keep in mind the signals aren't perfect so it might reach 0, then have some noise around zero
                        if (Math.Abs(dLogVelocityDeltas[i]) < ConstVelocityTarget)
                        {
                            nEval2AccelEnd = i;
                        }
                    }
                    else if (nEval2DeaccelStart < 0)
                    {
                        //look for the deaccel start where we start the next bump up in the derived velocity
                        if (Math.Abs(dLogVelocityDeltas[i]) > AccelBumpUpVelocity)
                        {
                            nEval2DeaccelStart = i;
                        }
                    }
                }

                //#########################################################
                // State Data Bundling for LoggedData for storage and Excel Parsing on POC
                //#########################################################
                string[] arrAnalysis = new string[5];

                for (int arr = 0; arr < 5; arr++)
                {
                    //exclude the first from the loggedDataTypes return 
                    if (logPath == "")
                    {
                        arrAnalysis[arr] = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) +
                                                "\\LantaViaLogs\\AnalysisFrom" + DateTime.Now.ToShortDateString() +
                                                "-" + DateTime.Now.ToString("HH:mm:ss").Replace(":", ".") +
                                                "-" + loggedDataTypes[arr + 1].ToString() + ".txt";
                    }
                    else
                    {
                        arrAnalysis[arr] = logPath + "Analysis Data " + loggedDataTypes[arr + 1].ToString() + ".txt";
                    }
                }

                //Each channel needs it's own eval data file, so create a channel bundle for each
                //each module (11) needs to have its results stored for each channel
                List<EvaluationResults[]> chanEvalData = new List<EvaluationResults[]>();    
                EvaluationResults[] stateEvalData = new EvaluationResults[11];               
                for (int chan = 1; chan < 6; chan++)
                {
                    //Idle
                    stateEvalData[0] = AnalyzeSingleAxis(inputPositions[chan], nIdleStart, nIdleEnd);
                    stateEvalData[0].ResultName = "Idle";

                    //evaluation motion
                    stateEvalData[1] = AnalyzeSingleAxis(inputPositions[chan], nEvalMotionStart, nEvalMotionEnd);
                    stateEvalData[1].ResultName = "1st Motion";

                    stateEvalData[2] = AnalyzeSingleAxis(inputPositions[chan], nEval1AccelStart, nEval1AccelEnd);
                    stateEvalData[2].ResultName = "1st Motion Accel";

                    stateEvalData[3] = AnalyzeSingleAxis(inputPositions[chan], nEval1AccelEnd, nEval1DeaccelStart);
                    stateEvalData[3].ResultName = "1st Motion Constant V";

                    stateEvalData[4] = AnalyzeSingleAxis(inputPositions[chan], nEval1DeaccelStart, nEvalMotionEnd);
                    stateEvalData[4].ResultName = "1st Motion Deaccel";

                    stateEvalData[5] = AnalyzeSingleAxis(inputPositions[chan], nEval2MotionStart, nEval2MotionEnd);
                    stateEvalData[5].ResultName = "2nd Motion";

                    stateEvalData[6] = AnalyzeSingleAxis(inputPositions[chan], nEval2AccelStart, nEval2AccelEnd);
                    stateEvalData[6].ResultName = "2nd Motion Accel";

                    stateEvalData[7] = AnalyzeSingleAxis(inputPositions[chan], nEval2AccelEnd, nEval2DeaccelStart);
                    stateEvalData[7].ResultName = "2nd Motion Constant V";

                    stateEvalData[8] = AnalyzeSingleAxis(inputPositions[chan], nEval2DeaccelStart, nEval2MotionEnd);
                    stateEvalData[8].ResultName = "2nd Motion Deaccel";

                    stateEvalData[9] = AnalyzeSingleAxis(inputPositions[chan], nEval2IdleStart, nEval2IdleEnd);
                    stateEvalData[9].ResultName = "2nd Idle";

                    //Overall - Whole move
                    stateEvalData[10] = AnalyzeSingleAxis(inputPositions[chan], nOverallIdleStart, nOverallIdleEnd);
                    stateEvalData[10].ResultName = "Entire Range";

                    chanEvalData.Add(stateEvalData.ToArray());

                    #region Store 6 Axis data - Headers & Data for statistical analysis
                    string sStateInfo = "";
                    if (!File.Exists(arrAnalysis[chan - 1]))
                    {
                        for (int nStates = 0; nStates < 11; nStates++)
                        {
                            //RMS delta is the value of intrest
                            sStateInfo += string.Format("{0}:Max{1}{2}:Min{3}{4}:Mean{5}", stateEvalData[nStates].ResultName, Convert.ToChar(9), 
                                stateEvalData[nStates].ResultName, Convert.ToChar(9), stateEvalData[nStates].ResultName, 
                                Convert.ToChar(9)) + 
                                string.Format("{0}:RMS(mean){1}{2}:RMS(delta){3}", stateEvalData[nStates].ResultName, Convert.ToChar(9), 
                                stateEvalData[nStates].ResultName, Convert.ToChar(9));
                        }

                        sStateInfo += "\n";
                    }

                    //-------------------------------------------------------------------------------
                    //Max Mean RMS deltas fro eac stage of the move
                    //-------------------------------------------------------------------------------
                    for (int nStates = 0; nStates < 11; nStates++)
                    {
                        sStateInfo += string.Format("{0}{1}{2}{3}{4}{5}", stateEvalData[nStates].Max, Convert.ToChar(9),
                            stateEvalData[nStates].Min, Convert.ToChar(9), stateEvalData[nStates].Mean, Convert.ToChar(9)) +
                            string.Format("{0}{1}{2}{3}", stateEvalData[nStates].RMSMean, Convert.ToChar(9),
                            stateEvalData[nStates].RMSDelta, Convert.ToChar(9));
                    }

                    FileWriter.SaveStringsToFile(arrAnalysis[chan - 1], new string[] { sStateInfo }, false);
                    #endregion
                }

                //=======================================================================
                //   Calc Final Figure of Merit
                //  just doing EvaluationResults[n][m]; where n is the channel, m is localized eval of 1st motion
                //    *   EvaluationResults[n][10]; Idle to index 10 is the overall eval of the 1st motion
                //  using the end of the first motion eval results to get the idle mu and sigma (last occurance - index 10)
                //=======================================================================
                double[] maxValues = new double[3];
                double[] deltas = new double[3];
                double[] minValues = new double[3];
                maxValues[0] = chanEvalData[3][10].Min;
                deltas[0] = Math.Max(chanEvalData[3][1].RMSDelta, chanEvalData[3][5].RMSDelta);
                minValues[0] = chanEvalData[3][10].Max;
                maxValues[1] = chanEvalData[4][10].Min;
                deltas[1] = Math.Max(chanEvalData[4][1].RMSDelta, chanEvalData[4][5].RMSDelta);
                minValues[1] = chanEvalData[4][10].Max;
                maxValues[2] = chanEvalData[2][10].Min;
                deltas[2] = Math.Max(chanEvalData[2][1].RMSDelta, chanEvalData[2][5].RMSDelta);
                minValues[2] = chanEvalData[2][10].Max;

                //---------------------
                //OG Scoring - square of total of max values
                //---------------------
                double posFigX = 2000;
                for (int maxMinCount = 0; maxMinCount < 3; maxMinCount++)
                {
                    posFigX -= maxValues[maxMinCount] * maxValues[maxMinCount] * 1000 * 1000;
                    posFigX -= minValues[maxMinCount] * minValues[maxMinCount] * 1000 * 1000;
                }

                //This is the traditional maximizing around zero for a position score
                double maxOfDelta = Math.Max(chanEvalData[1][0].RMSDelta, chanEvalData[1][9].RMSDelta);

                //---------------------
                double posFig = 2000;
                posFig -= maxOfDelta * maxOfDelta * 1000 * 1000;

                switch (testType)
                {
                    case DynamicTestType.GENERAL:
                        return new DynamicTestResults(1, (int)posFigX, (int)posFig);
                    case DynamicTestType.CGXY:
                    case DynamicTestType.CGZ:
                        double finalFigure = posFigX + posFig;

                        //Test C is the worst of planar. If the planar figure occillates around 0, we don't want the score
                        //to be 0 so that covariant measurements to resolve into rankings
                        if (finalFigure <= 0 && posFig > 0)
                        {
                            return new DynamicTestResults(1, 0, 0);
                        }
                        else
                        {
                            return new DynamicTestResults((int)finalFigure, (int)posFigX, (int)posFig);
                        }
                    default:
                        break;
                }

                return new DynamicTestResults(1);
            }
            catch (Exception)
            {
                return new DynamicTestResults(-1);
            }
        }

        //==========================================================
        //Calc the Mean root-square of the Max, Min and Deltas in the provided interval
        private static EvaluationResults AnalyzeSingleAxis(double[] inputPositions, int startingPos, int endingPos)
        {
            EvaluationResults data = new EvaluationResults();

            double measSumRMS = 0.0;
            double measDeltaSumRMS = 0.0;
            double measSum = 0.0;
            int dataLength = endingPos - startingPos;

            if (dataLength > 0 && startingPos >= 0)
            {
                data.Max = inputPositions[startingPos];
                data.Min = inputPositions[startingPos];
                //find the mean
                for (int i = startingPos; i < endingPos; i++)
                {
                    //max
                    if (inputPositions[i] > data.Max)
                    {
                        data.Max = inputPositions[i];
                    }

                    //min
                    if (inputPositions[i] < data.Min)
                    {
                        data.Min = inputPositions[i];
                    }

                    measSum += inputPositions[i];
                    measSumRMS += inputPositions[i] * inputPositions[i];
                }

                data.Mean = measSum / dataLength;
                data.RMSMean = Math.Sqrt(measSumRMS / dataLength);

                //calc the rms delta
                for (int i = startingPos; i < endingPos; i++)
                {
                    measDeltaSumRMS += (inputPositions[i] - data.Mean) * (inputPositions[i] - data.Mean);
                }

                data.RMSDelta = Math.Sqrt(measDeltaSumRMS / dataLength);
                data.CompletedEval = true;
                return data;
            }
            else
            {
                data.CompletedEval = false;
                return data;
            }
        }
    }
}
