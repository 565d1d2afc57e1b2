/*
 * Edition levels and feature switches share one int enum as bit masks, so an edition value is the
 * union of the feature bits it grants.
 */
namespace AlraVio
{
    public enum VersionsControl
    {
        Nil = 0,
        /// <summary>
        /// (1 &lt;&lt; 25) - 16 sets bits 4 through 24, covering every feature flag from
        /// ShowToolBars to Labels.
        /// </summary>
        Demo = (1 << 25) - 16,
        Free = 1 << 0,
        Share = 1 << 28 | 1 << 27,
        Registered = 1 << 1 | 1 << 0,
        IsRegisted = 1 << 1,
        IsTrialDisabled = 1 << 2,
        ShowToolBars = 1 << 4,
        ChartXAxis = 1 << 5,
        ChartAxisSettings = 1 << 6,
        ChartLegendSettings = 1 << 7,
        ChartPrint = 1 << 8,
        ChartAllTypes = 1 << 9,
        ImageResize = 1 << 10,
        ProgramBox = 1 << 11,
        ExcelBox = (1 << 29 | 1 << 28) - 1,
        Financial = 1 << 13,
        CalcSelect = 1 << 14,
        MathFunction = 1 << 15,
        Units = 1 << 16,
        ResultFormat = 1 << 17,
        Accuracy = 1 << 18,
        Slider = 1 << 19,
        BigNumber = 1 << 20,
        Labels = 1 << 21,
        Trial = (1 << 28) - 1,
        IsTrial = 1 << 27,
        /// <summary>
        /// Bits 0 to 28 are set, so Plus contains Trial, IsPlus and every lower flag.
        /// </summary>
        Plus = (1 << 29) - 1,
        IsPlus = 1 << 28,
        Design = int.MaxValue,
        XIsMath = 1 << 29 | 1 << 28 | ((1 << 20) - 1),
        Test = XIsMath + 1,
        Disable = XIsMath + 2
    };
}
