/// <summary>
/// Holds one popup row parsed by position from a string array of at least seven entries. ID and
/// MaxShowCount go through int.Parse, and IsActive is true only when column 6 parses to 1. ToString
/// echoes every field in column order.
/// </summary>
public class DatabaseEditablePopup
{
    public int ID;
    public string Title;
    public string Description;
    public string Url;
    public string Scene;
    public int MaxShowCount;
    public bool IsActive;
    
    public DatabaseEditablePopup(string[] data)
    {
        ID = int.Parse(data[0]);
        Title = data[1];
        Description = data[2];
        Url = data[3];
        Scene = data[4];
        MaxShowCount = int.Parse(data[5]);
        IsActive = int.Parse(data[6]) == 1;
    }
    
    public override string ToString()
    {
        return string.Format(
            "ID => {0}; Title => {1}; Description => {2}; Url => {3}; Scene => {4}; MaxShowCount => {5}; IsActive => {6};", 
            this.ID, this.Title, this.Description, this.Url, this.Scene, this.MaxShowCount, this.IsActive);
    }
}
