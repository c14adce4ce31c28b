namespace DorroNo
{
    /// <summary>
    /// One loaded sheet: a row by its key, or null when there is none.
    /// </summary>
    public interface ISpreadSheetData
    {
        object Find(string key);
    }
}
