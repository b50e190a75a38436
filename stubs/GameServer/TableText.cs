// Turns a table's text source into the binary records that CommonFunction.LoadTableData<T> reads (its exact inverse).
//
// The text format of _ART/Dat/<name>.txt (<name> as GameRegistry.TableSet names it; the row class is the T of its
// TableField<T>):
//   - UTF-8, one record a line, cells separated by tabs; blank lines are skipped.
//   - The first line is the header: one column per field of the row class, named as the field. A field with
//     [MarshalAs(ByValArray, SizeConst = N)] has N columns Field[0] .. Field[N-1]; for an array of a class or
//     struct, Field[i].Sub for each of its fields (nested in the same way, Field.Sub for a class field). Every
//     column must be present, in any order; an unknown column is an error.
//   - Numbers are written in decimal; enum and bool fields as numbers (bool: 0 or 1). An empty cell is 0 or "",
//     and so are cells missing at the end of a line. In a string cell, \n stands for a line break.
// The records are laid end to end: fields in declaration order (base class first), numbers little-endian (bool and
// byte 1 byte, enums as their underlying type), a ByValTStr string as SizeConst UTF-16LE chars, NUL-padded and
// truncated to fit, a ByValArray as its SizeConst elements.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

public static class TableText
{
	private class Column
	{
		public string Name;
		public Type Type;
		public FieldInfo Field;
	}

	/// <summary>The row class of the table GameRegistry.TableSet loads from Dat/NAME.bin, or null.</summary>
	public static Type RowType(string tableName)
	{
		foreach (IGameTableLoadStrategy table in GameRegistry.TableSet)
		{
			if (table != null && table.FileName == tableName)
			{
				return table.GetType().GetGenericArguments()[0];
			}
		}
		return null;
	}

	/// <summary>The records of the table text, SOURCE naming the file in error messages.</summary>
	public static byte[] ToRecords(string text, Type rowType, string source)
	{
		List<Column> columns = new List<Column>();
		AddFields(rowType, "", columns);

		string[] lines = text.TrimStart('\uFEFF').Replace("\r", "").Split('\n');
		string[] header = lines[0].Split('\t');
		int[] cellOf = new int[columns.Count];
		for (int c = 0; c < columns.Count; c++)
		{
			cellOf[c] = Array.IndexOf(header, columns[c].Name);
			if (cellOf[c] < 0)
			{
				throw new InvalidDataException(source + ": no column " + columns[c].Name);
			}
		}
		foreach (string name in header)
		{
			if (columns.Find(c => c.Name == name) == null)
			{
				throw new InvalidDataException(source + ": unknown column " + name);
			}
		}

		MemoryStream output = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(output);
		for (int n = 1; n < lines.Length; n++)
		{
			if (lines[n].Trim().Length == 0)
			{
				continue;
			}
			string[] cells = lines[n].Split('\t');
			if (cells.Length > header.Length)
			{
				throw new InvalidDataException(source + ":" + (n + 1) + ": more cells than columns");
			}
			for (int c = 0; c < columns.Count; c++)
			{
				string cell = cellOf[c] < cells.Length ? cells[cellOf[c]] : "";
				try
				{
					Write(writer, columns[c], cell);
				}
				catch (Exception e) when (e is FormatException || e is OverflowException)
				{
					throw new InvalidDataException(source + ":" + (n + 1) + ": " + columns[c].Name + " \"" + cell + "\": " + e.Message);
				}
			}
		}
		writer.Flush();
		return output.ToArray();
	}

	// The same fields, in the same order, as LoadTableData reads.
	private static void AddFields(Type type, string prefix, List<Column> columns)
	{
		List<Type> chain = new List<Type>();
		for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
		{
			chain.Insert(0, t);
		}
		foreach (Type t in chain)
		{
			foreach (FieldInfo field in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				AddValue(field.FieldType, field, prefix + field.Name, columns);
			}
		}
	}

	private static void AddValue(Type type, FieldInfo field, string name, List<Column> columns)
	{
		if (type.IsArray)
		{
			for (int i = 0; i < SizeConst(field, name); i++)
			{
				AddValue(type.GetElementType(), null, name + "[" + i + "]", columns);
			}
		}
		else if (type.IsPrimitive || type.IsEnum || type == typeof(string))
		{
			if (type == typeof(string))
			{
				SizeConst(field, name);
			}
			columns.Add(new Column { Name = name, Type = type, Field = field });
		}
		else
		{
			AddFields(type, name + ".", columns);
		}
	}

	private static int SizeConst(FieldInfo field, string name)
	{
		MarshalAsAttribute marshal = field == null ? null : field.GetCustomAttribute<MarshalAsAttribute>();
		if (marshal == null)
		{
			throw new NotSupportedException("Table field needs MarshalAs SizeConst: " + name);
		}
		return marshal.SizeConst;
	}

	private static void Write(BinaryWriter writer, Column column, string cell)
	{
		Type type = column.Type.IsEnum ? Enum.GetUnderlyingType(column.Type) : column.Type;
		if (type == typeof(string))
		{
			char[] chars = new char[SizeConst(column.Field, column.Name)];
			string text = cell.Replace("\\n", "\n");
			text.CopyTo(0, chars, 0, Math.Min(text.Length, chars.Length));
			writer.Write(Encoding.Unicode.GetBytes(chars));
			return;
		}
		if (cell.Trim().Length == 0)
		{
			cell = "0";
		}
		if (type == typeof(float) || type == typeof(double))
		{
			double real = double.Parse(cell, NumberStyles.Float, CultureInfo.InvariantCulture);
			if (type == typeof(float)) writer.Write((float)real);
			else writer.Write(real);
			return;
		}
		decimal number = decimal.Parse(cell, NumberStyles.Integer, CultureInfo.InvariantCulture);
		if (type == typeof(bool)) writer.Write(number != 0);
		else if (type == typeof(byte)) writer.Write((byte)number);
		else if (type == typeof(sbyte)) writer.Write((sbyte)number);
		else if (type == typeof(short)) writer.Write((short)number);
		else if (type == typeof(ushort)) writer.Write((ushort)number);
		else if (type == typeof(int)) writer.Write((int)number);
		else if (type == typeof(uint)) writer.Write((uint)number);
		else if (type == typeof(long)) writer.Write((long)number);
		else if (type == typeof(ulong)) writer.Write((ulong)number);
		else throw new NotSupportedException("Unsupported table field type: " + column.Type);
	}
}
