using System;

namespace IXTELIX
{
    /// <summary>
    /// Start and end positions (in meters) used for a dynamic motion test
    /// </summary>
    internal class DynamicMotionSettings
    {
        /// <summary>
        /// Constructor with default values
        /// </summary>
        public DynamicMotionSettings()
        {
            StartingXm = 0.06;
            StartingYm = 0.12;
            EndingXm = 0.42;
            EndingYm = 0.12;
        }

        public double StartingXm { get; set; }
        public double StartingYm { get; set; }
        public double EndingXm { get; set; }
        public double EndingYm { get; set; }

        public double StartingXm2 { get; set; }
        public double StartingYm2 { get; set; }
        public double EndingXm2 { get; set; }
        public double EndingYm2 { get; set; }
    }


    /// <summary>
    /// Scores returned by a dynamic motion test
    /// </summary>
    internal class DynamicTestResults
    {
        public DynamicTestResults()
        {
            OverallScore = 0;
        }

        public DynamicTestResults(Int32 overall)
        {
            OverallScore = overall;
        }

        public DynamicTestResults(Int32 overall, Int32 performance, Int32 stability)
        {
            OverallScore = overall;
            PerformanceScore = performance;
            StabilityScore = stability;
        }

        public Int32 OverallScore { get; set; }
        public Int32 PerformanceScore { get; set; }
        public Int32 StabilityScore { get; set; }
    }
}
