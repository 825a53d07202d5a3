/*
 * Pairs a characteristic type with an integer value; the percent flag is excluded from
 * serialization, so only type and value persist.
 */
using System;

[Serializable]
public class CharacteristicsInfo
{
    public CharacteristicsEnum type;
    public int value;
    [NonSerialized] public bool isPercent;

    public CharacteristicsInfo(CharacteristicsEnum type, int value)
    {
        this.type = type;
        this.value = value;
    }

    public CharacteristicsInfo(CharacteristicsEnum type, int value, bool percent)
    {
        this.type = type;
        this.value = value;
        isPercent = percent;
    }
}
