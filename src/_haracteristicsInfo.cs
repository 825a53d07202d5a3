using System;

[Serializable]
public class СharacteristicsInfo
{
    public CharacteristicsEnum type;
    public int value;
    /// <summary>
    /// Not serialized, so after deserialization it is always false whatever was set.
    /// </summary>
    [NonSerialized] public bool isPercent;

    public СharacteristicsInfo(CharacteristicsEnum type, int value)
    {
        this.type = type;
        this.value = value;
    }

    public СharacteristicsInfo(CharacteristicsEnum type, int value, bool percent)
    {
        this.type = type;
        this.value = value;
        isPercent = percent;
    }
}
