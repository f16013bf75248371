using System.Collections.Generic;

/// <summary>
/// The form of meet.json and fightEnd.json: {"list":[...]} of Data_Word.
/// </summary>
[System.Serializable]
public class Data_WordJson
{
    public List<Data_Word> list;
}
