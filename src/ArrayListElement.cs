namespace Nsf2Pdf
{
    /// <summary>One row of the file grid.</summary>
    public class ArrayListElement
    {
        public string FileName { get; set; }
    }
}
