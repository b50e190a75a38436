/*
 * Holds ushort bit flags, one bit for each of gp00 to gp12, that combine with OR, so gp00|gp03 is
 * 9.
 */
using System;

[Flags]
public enum AnmLoadGroup : ushort
{
    none = 0,
    gp00 = 1,
    gp01 = 2,
    gp02 = 4,
    gp03 = 8,
    gp04 = 0x10,
    gp05 = 0x20,
    gp06 = 0x40,
    gp07 = 0x80,
    gp08 = 0x100,
    gp09 = 0x200,
    gp10 = 0x400,
    gp11 = 0x800,
    gp12 = 0x1000
}
