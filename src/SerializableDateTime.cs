/*
 * Holds a calendar date as three plain integers so it can be serialized; the values are not
 * validated.
 */
using System;

[Serializable]
public class SerializableDateTime
{
    public int Year;
    public int Month;
    public int Day;

    public SerializableDateTime()
    {

    }

    public SerializableDateTime(int year, int month, int day)
    {
        Year = year;
        Month = month;
        Day = day;
    }
}
