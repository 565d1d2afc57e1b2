namespace AlraVio
{
    /// <summary>
    /// Extension form of Tools.CloneImage, as the edit box toolbar calls it.
    /// </summary>
    public static class ImageExtensions
    {
        public static System.Windows.Controls.Image CloneImage(this System.Windows.Controls.Image image)
        {
            return Tools.CloneImage(image);
        }
    }
}
