// Part of the SQL Server stand-in: the TDS data types it reads in requests and writes in replies,
// the tokens it answers with, and the result sets it buffers from PostgreSQL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;
using Npgsql;
using Npgsql.Schema;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    internal enum ColumnKind
    {
        Int,
        BigInt,
        Bit,
        Decimal,
        Float,
        DateTime,
        NVarChar
    }

    internal class Column
    {
        public string Name = "";
        public ColumnKind Kind;
        public byte Scale;
    }

    internal class Parameter
    {
        public string Name = "";
        public bool Output;
        public NpgsqlDbType Type;
        public object? Value;
    }

    /// <summary>
    /// One result set, read whole from PostgreSQL, with the SQL Server type of each column: int4 as
    /// int, int8 as bigint for a table column and as int for a computed one (COUNT, SUM over int),
    /// numeric as decimal with the largest scale of its values, text as nvarchar, timestamp as
    /// datetime, bool as bit.
    /// </summary>
    internal class ResultSet
    {
        private static readonly DateTime DateTimeEpoch = new DateTime(1900, 1, 1);

        public List<Column> Columns = new List<Column>();
        public List<object?[]> Rows = new List<object?[]>();

        public static ResultSet Read(NpgsqlDataReader reader)
        {
            var result = new ResultSet();
            var schema = reader.GetColumnSchema();
            for (var index = 0; index < reader.FieldCount; index++)
            {
                var type = reader.GetFieldType(index);
                var kind = type == typeof(long) ? (schema[index].TableOID != 0 ? ColumnKind.BigInt : ColumnKind.Int)
                    : type == typeof(int) || type == typeof(short) ? ColumnKind.Int
                    : type == typeof(bool) ? ColumnKind.Bit
                    : type == typeof(decimal) ? ColumnKind.Decimal
                    : type == typeof(double) || type == typeof(float) ? ColumnKind.Float
                    : type == typeof(DateTime) || type == typeof(DateOnly) ? ColumnKind.DateTime
                    : ColumnKind.NVarChar;
                result.Columns.Add(new Column { Name = reader.GetName(index), Kind = kind });
            }
            while (reader.Read())
            {
                var row = new object?[reader.FieldCount];
                for (var index = 0; index < row.Length; index++)
                {
                    var value = reader.IsDBNull(index) ? null : reader.GetValue(index);
                    var column = result.Columns[index];
                    if (value is decimal number)
                    {
                        column.Scale = Math.Max(column.Scale, number.Scale);
                    }
                    row[index] = value is DateOnly date ? date.ToDateTime(TimeOnly.MinValue) : value;
                }
                result.Rows.Add(row);
            }
            return result;
        }

        public void Write(TokenWriter tokens)
        {
            tokens.Token(0x81, body =>
            {
                body.Write((ushort)Columns.Count);
                foreach (var column in Columns)
                {
                    body.Write(0u);
                    body.Write((ushort)0x0009);
                    WriteTypeInfo(body, column);
                    body.BVarChar(column.Name);
                }
            }, false);
            foreach (var row in Rows)
            {
                tokens.Token(0xD1, body =>
                {
                    for (var index = 0; index < row.Length; index++)
                    {
                        WriteValue(body, Columns[index], row[index]);
                    }
                }, false);
            }
        }

        public static void WriteTypeInfo(TdsBinaryWriter body, Column column)
        {
            switch (column.Kind)
            {
                case ColumnKind.Int:
                case ColumnKind.BigInt:
                    body.Write(new byte[] { 0x26, (byte)(column.Kind == ColumnKind.Int ? 4 : 8) });
                    break;
                case ColumnKind.Bit:
                    body.Write(new byte[] { 0x68, 1 });
                    break;
                case ColumnKind.Decimal:
                    // Every decimal column is announced with precision 38 and the largest scale
                    // found among its values. SQL Server instead reports the precision and scale
                    // the column was declared with.
                    body.Write(new byte[] { 0x6C, 17, 38, column.Scale });
                    break;
                case ColumnKind.Float:
                    body.Write(new byte[] { 0x6D, 8 });
                    break;
                case ColumnKind.DateTime:
                    body.Write(new byte[] { 0x6F, 8 });
                    break;
                default:
                    body.Write((byte)0xE7);
                    body.Write((ushort)8000);
                    body.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 });
                    break;
            }
        }

        public static void WriteValue(TdsBinaryWriter body, Column column, object? value)
        {
            if (value == null)
            {
                if (column.Kind == ColumnKind.NVarChar)
                {
                    body.Write((ushort)0xFFFF);
                }
                else
                {
                    body.Write((byte)0);
                }
                return;
            }
            switch (column.Kind)
            {
                case ColumnKind.Int:
                    body.Write((byte)4);
                    body.Write(Convert.ToInt32(value));
                    break;
                case ColumnKind.BigInt:
                    body.Write((byte)8);
                    body.Write(Convert.ToInt64(value));
                    break;
                case ColumnKind.Bit:
                    body.Write((byte)1);
                    body.Write((byte)((bool)value ? 1 : 0));
                    break;
                case ColumnKind.Decimal:
                    var number = (decimal)value;
                    var magnitude = new BigInteger(Math.Abs(number) * Pow10(column.Scale - number.Scale) * Pow10(number.Scale));
                    body.Write((byte)17);
                    body.Write((byte)(number < 0 ? 0 : 1));
                    var bytes = new byte[16];
                    magnitude.ToByteArray(true).CopyTo(bytes, 0);
                    body.Write(bytes);
                    break;
                case ColumnKind.Float:
                    body.Write((byte)8);
                    body.Write(Convert.ToDouble(value));
                    break;
                case ColumnKind.DateTime:
                    var dateTime = (DateTime)value;
                    var days = (dateTime.Date - DateTimeEpoch).Days;
                    var ticks = (long)Math.Round(dateTime.TimeOfDay.Ticks * 300m / TimeSpan.TicksPerSecond);
                    if (ticks >= 300L * 86400)
                    {
                        days++;
                        ticks = 0;
                    }
                    body.Write((byte)8);
                    body.Write(days);
                    body.Write((uint)ticks);
                    break;
                default:
                    var text = Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) ?? "");
                    body.Write((ushort)text.Length);
                    body.Write(text);
                    break;
            }
        }

        private static decimal Pow10(int exponent)
        {
            var result = 1m;
            for (var index = 0; index < exponent; index++)
            {
                result *= 10;
            }
            return result;
        }
    }

    internal class TdsBinaryWriter : BinaryWriter
    {
        public TdsBinaryWriter(Stream stream) : base(stream, Encoding.Unicode)
        {
        }

        public void BVarChar(string text)
        {
            Write((byte)text.Length);
            Write(Encoding.Unicode.GetBytes(text));
        }

        public void UsVarChar(string text)
        {
            Write((ushort)text.Length);
            Write(Encoding.Unicode.GetBytes(text));
        }
    }

    /// <summary>
    /// Builds a reply of tokens.
    /// </summary>
    internal class TokenWriter
    {
        private readonly MemoryStream _stream = new MemoryStream();
        private readonly TdsBinaryWriter _writer;

        public TokenWriter()
        {
            _writer = new TdsBinaryWriter(_stream);
        }

        public byte[] ToArray() => _stream.ToArray();

        /// <summary>
        /// Writes a token, its body preceded by its 2-byte length where the token has one.
        /// </summary>
        public void Token(byte token, Action<TdsBinaryWriter> writeBody, bool withLength = true)
        {
            _writer.Write(token);
            var body = new MemoryStream();
            writeBody(new TdsBinaryWriter(body));
            if (withLength)
            {
                _writer.Write((ushort)body.Length);
            }
            _writer.Write(body.ToArray());
        }

        public void EnvChange(byte type, byte[] newValue, bool text, byte[]? oldValue = null)
        {
            Token(0xE3, body =>
            {
                body.Write(type);
                body.Write((byte)(text ? newValue.Length / 2 : newValue.Length));
                body.Write(newValue);
                body.Write((byte)(oldValue?.Length ?? 0));
                body.Write(oldValue ?? new byte[0]);
            });
        }

        /// <summary>
        /// DONE, DONEPROC or DONEINPROC; a count of a SELECT is not added to the rows affected.
        /// </summary>
        public void Done(byte token, ushort status, long count, bool select = false)
        {
            _writer.Write(token);
            _writer.Write(status);
            _writer.Write((ushort)(select ? 0xC1 : 0));
            _writer.Write(count);
        }

        public void Error(string message)
        {
            Token(0xAA, body =>
            {
                body.Write(50000);
                body.Write((byte)1);
                body.Write((byte)16);
                body.UsVarChar(message);
                body.BVarChar("StandIn");
                body.BVarChar("");
                body.Write(1);
            });
        }

        /// <summary>
        /// Always sends a return status of 0, while SQL Server sends the value the procedure
        /// returned.
        /// </summary>
        public void ReturnStatus()
        {
            _writer.Write((byte)0x79);
            _writer.Write(0);
        }

        public void ReturnValue(ushort ordinal, string name, Column column, object? value)
        {
            Token(0xAC, body =>
            {
                body.Write(ordinal);
                body.BVarChar(name);
                body.Write((byte)0x01);
                body.Write(0u);
                body.Write((ushort)0x0009);
                ResultSet.WriteTypeInfo(body, column);
                ResultSet.WriteValue(body, column, value);
            }, false);
        }
    }

    /// <summary>
    /// Reads a request's parameters: name, status and a typed value.
    /// </summary>
    internal class TdsReader : BinaryReader
    {
        private static readonly DateTime DateTimeEpoch = new DateTime(1900, 1, 1);

        private readonly byte[] _message;

        public TdsReader(byte[] message) : base(new MemoryStream(message), Encoding.Unicode)
        {
            _message = message;
        }

        public long Position
        {
            get => BaseStream.Position;
            set => BaseStream.Position = value;
        }

        public int Peek() => Position < _message.Length ? _message[Position] : -1;

        public string ReadUnicode(int characters) => Encoding.Unicode.GetString(ReadBytes(characters * 2));

        public Parameter ReadParameter()
        {
            var parameter = new Parameter { Name = ReadUnicode(ReadByte()) };
            parameter.Output = (ReadByte() & 0x01) != 0;
            var type = ReadByte();
            switch (type)
            {
                case 0x26:
                case 0x68:
                case 0x6D:
                case 0x6E:
                case 0x6F:
                    var maxLength = ReadByte();
                    parameter.Value = ReadFixedLength(type, maxLength, ReadByte(), out parameter.Type);
                    break;
                case 0x6A:
                case 0x6C:
                    ReadByte();
                    ReadByte();
                    var scale = ReadByte();
                    parameter.Type = NpgsqlDbType.Numeric;
                    var length = ReadByte();
                    if (length > 0)
                    {
                        var positive = ReadByte() == 1;
                        var magnitude = new BigInteger(ReadBytes(length - 1), true);
                        var number = (decimal)magnitude / (decimal)BigInteger.Pow(10, scale);
                        parameter.Value = positive ? number : -number;
                    }
                    break;
                case 0x28:
                    parameter.Type = NpgsqlDbType.Date;
                    if (ReadByte() > 0)
                    {
                        parameter.Value = DateTime.MinValue.AddDays(ReadDays());
                    }
                    break;
                case 0x2A:
                    var timeScale = ReadByte();
                    parameter.Type = NpgsqlDbType.Timestamp;
                    var timeLength = ReadByte();
                    if (timeLength > 0)
                    {
                        var timeBytes = new byte[8];
                        Read(timeBytes, 0, timeLength - 3);
                        var time = BitConverter.ToInt64(timeBytes, 0) * (long)Math.Pow(10, 7 - timeScale);
                        parameter.Value = DateTime.MinValue.AddDays(ReadDays()).AddTicks(time);
                    }
                    break;
                case 0xE7:
                case 0xEF:
                case 0xA7:
                case 0xAF:
                    var textMaxLength = ReadUInt16();
                    ReadBytes(5);
                    var encoding = type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.Latin1;
                    // Sent untyped, so PostgreSQL converts the text where the statement wants another type, as SQL Server does.
                    parameter.Type = NpgsqlDbType.Unknown;
                    var textBytes = textMaxLength == 0xFFFF ? ReadPartiallyLengthPrefixed() : ReadShortPrefixed();
                    parameter.Value = textBytes == null ? null : encoding.GetString(textBytes);
                    break;
                default:
                    // Other parameter types, such as binary or uniqueidentifier, are refused here,
                    // while SQL Server accepts them.
                    throw new NotSupportedException("TDS type not supported: 0x" + type.ToString("X2"));
            }
            return parameter;
        }

        private object? ReadFixedLength(byte type, byte maxLength, byte length, out NpgsqlDbType npgsqlType)
        {
            switch (type)
            {
                case 0x26:
                    npgsqlType = maxLength <= 2 ? NpgsqlDbType.Smallint : maxLength == 4 ? NpgsqlDbType.Integer : NpgsqlDbType.Bigint;
                    return length == 0 ? null : length == 1 ? (short)ReadByte() : length == 2 ? ReadInt16() : length == 4 ? ReadInt32() : (object)ReadInt64();
                case 0x68:
                    npgsqlType = NpgsqlDbType.Boolean;
                    return length == 0 ? null : (object)(ReadByte() != 0);
                case 0x6D:
                    npgsqlType = NpgsqlDbType.Double;
                    return length == 0 ? null : length == 4 ? (double)ReadSingle() : (object)ReadDouble();
                case 0x6E:
                    npgsqlType = NpgsqlDbType.Numeric;
                    return length == 0 ? null : length == 4 ? ReadInt32() / 10000m : (object)(((long)ReadInt32() << 32 | ReadUInt32()) / 10000m);
                default:
                    npgsqlType = NpgsqlDbType.Timestamp;
                    if (length == 4)
                    {
                        return DateTimeEpoch.AddDays(ReadUInt16()).AddMinutes(ReadUInt16());
                    }
                    return length == 0 ? null : (object)DateTimeEpoch.AddDays(ReadInt32()).AddTicks((long)Math.Round(ReadUInt32() * (decimal)TimeSpan.TicksPerSecond / 300));
            }
        }

        private int ReadDays()
        {
            var bytes = ReadBytes(3);
            return bytes[0] | bytes[1] << 8 | bytes[2] << 16;
        }

        private byte[]? ReadShortPrefixed()
        {
            var length = ReadUInt16();
            return length == 0xFFFF ? null : ReadBytes(length);
        }

        private byte[]? ReadPartiallyLengthPrefixed()
        {
            if (ReadUInt64() == ulong.MaxValue)
            {
                return null;
            }
            var bytes = new MemoryStream();
            uint chunk;
            while ((chunk = ReadUInt32()) != 0)
            {
                bytes.Write(ReadBytes((int)chunk));
            }
            return bytes.ToArray();
        }
    }
}
