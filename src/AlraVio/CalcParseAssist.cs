/*
 * Declares the parser's enumerations: value pair kinds, parse states, scanner messages, class
 * levels and symbol kinds. It also declares calculation states and two bit-flag sets.
 */
using System.Diagnostics;    //Trace

using Microsoft.Office.Interop.Excel;
using System.Threading;      //culture

namespace AlraVio {
	public enum PairType {
		ltNil = 0, ltReal = 1, ltLongL = 2, ltLongR = 3, ltLong = 4, ltHigh = 5, ltHighL = 6, ltHighR = 7,
		ltString = 8, ltDecimal = 9, ltBoolean = 10
	};
	public enum ParseState {
		psNewTerm, psFirstItem, psNextItem, psResult, psAwaitParameterList, psInParameterList
	};
	public enum ScannerMsg {
		msgNewLine, msgAddName, msgFindName, msgFuncNameEnd, msgEnd, msgGetVal, msgNextParameter, msgAskKomma,
		msgAssign, msgAskOperator, msgAskParameter, msgAskParmListEnd, msgFuncDefine, msgParameter, msgVarDefine, msgVarNameEnd,
		msgAskNextModule, msgReadModuleName, msgHighMsg
	};
	public enum ClassLevel { clInterface, clImplementation, clFunction, clParamDefinition };
	public enum SymbolType {
		stNull, stName, stValue, stOperator, stKeyWord, stSymbol, stSysFunction, stModule, stDefine,
		stFunction, stParameter, stUnit, stConst
	};

    /// <summary>
    /// The explicit values 0 to 3 keep the states in a fixed order, so they can be compared
    /// numerically.
    /// </summary>
    public enum CalcState { csRaw = 0, csWorked = 1, csUsed = 2, csRun = 3 };
    /// <summary>
    /// ef2 and xfReplaceExtent both equal 0x04, so testing either name tests the same bit.
    /// </summary>
    public enum ExtendFlagSet { efPageLock = 0x01, efUserUnlock = 0x02, ef2 = 0x04, xfReplaceExtent = 0x04, ef3 = 0x08, ef4 = 0x10, ef5 = 0x20, ef6 = 0x40, ef7 = 0x80 };
    public enum CharOption { coSelect = 0x0001, coIsDrawed = 0x0002 };
    /// <summary>
    /// The bit values match CharOption's, and coNil = 0 adds a named empty set, so casts between
    /// the two keep the bits.
    /// </summary>
    public enum CharOptionSet { coNil = 0, coSelect = 0x0001, coIsDrawed = 0x0002 };
}
