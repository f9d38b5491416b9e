namespace GreatPlayer.Models
{
    /// <summary>
    /// The main program's name for the file-kind check; the extension lists live in
    /// MotionImageControl.ファイル判別.
    /// </summary>
    public class ファイル判別 : MotionImageControl.ファイル判別
    {
        public ファイル判別(string inputFile) : base(inputFile)
        {
        }
    }
}
