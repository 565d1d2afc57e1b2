namespace AlraVio
{
    public class Token : Number
    {
        public string name = "";
        public SymbolIdent id = SymbolIdent.siNull;
        public SymbolType typ = SymbolType.stNull;
        public TokenFlagSet flags = 0;
        public CalcState done = CalcState.csRaw;

        public Token next = null;
        public Token prev = null;
        public Token subList = null;     // items of a term
        public MathList child = null;    // list of a function, or the list a call stands in
        public Token reference = null;   // forward -> function, block keyword -> its end
        public Token backRef = null;     // else, elseif, end -> the keyword it closes

        public FormUndock formUndock = null;

        public Token()
        {
        }
    }
}
