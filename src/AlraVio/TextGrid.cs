namespace AlraVio
{
    public class TextGrid
    {
        public MathBox mathBox;

        public TextGrid(MathBox mathBox)
        {
            this.mathBox = mathBox;
        }
    }
}
