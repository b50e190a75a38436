/*
 * Time window row: start and end year, month, day, hour and minute in separate fields, plus a Week
 * byte.
 */
using System;

public class R_Time
{

    public UInt16 ID;
    public UInt16 sYear;
    public Byte sMonth;
    public Byte sDay;
    public Byte sHour;
    public Byte sMinute;
    public UInt16 eYear;
    public Byte eMonth;
    public Byte eDay;
    public Byte eHour;
    public Byte eMinute;
    public Byte Week;
}
