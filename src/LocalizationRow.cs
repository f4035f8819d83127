/*
 * A serializable text row: an ID and its text in three languages.
 */
using System;

[Serializable]
public class LocalizationRow {
    public string ID;
    public string English;
    public string Chinese_Trad;
    public string Chinese_Simp;
}
