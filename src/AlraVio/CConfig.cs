
/*
 * Declares four enumerations; WSMode alone is internal, so code outside its assembly cannot use
 * it.
 */
namespace AlraVio
{
    public enum VoiceFormat { English, Deutsch }
    public enum TriMode { radian, degrees, gradian }
    public enum WorkState { wsNeutral, wsClearScreen, wsEdit, wsAssign, wsScannMode, wsScannPar, wsHal, wsCalc }
    internal enum WSMode { wsSingle, wsMulti, wsSinglePos, wsSingleVar }

}
