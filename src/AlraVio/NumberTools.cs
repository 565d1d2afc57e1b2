namespace AlraVio
{
    public static class NumberTools
    {
        // Set while a variable defined with "[]" (TokenFlagSet.AddDimension) is calculated: a list
        // combined with a list then makes a new dimension instead of a superposition.
        public static bool newDimension = false;
    }
}
