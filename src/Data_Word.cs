/// <summary>
/// Serializable data holder with two int role fields, a bool array and a string array.
/// </summary>
[System.Serializable]
public class Data_Word
{
    public int role1;
    public int role2;
    public bool[] speakRole;
    public string[] speakContent;
}
