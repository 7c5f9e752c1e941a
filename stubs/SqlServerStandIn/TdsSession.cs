// Part of the SQL Server stand-in: one client connection, read as TDS messages and answered with
// TDS tokens, its statements run on its own PostgreSQL connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    internal class TdsSession
    {
        private const int PacketSize = 4096;
        private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;

        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly string _postgresConnectionString;
        private NpgsqlConnection? _connection;
        private NpgsqlTransaction? _transaction;
        private long _transactionId;
        private byte _packetId;

        public TdsSession(TcpClient client, string postgresConnectionString)
        {
            _client = client;
            _stream = client.GetStream();
            _postgresConnectionString = postgresConnectionString;
        }

        public void Run()
        {
            try
            {
                byte[]? message;
                while ((message = ReadMessage(out var type)) != null)
                {
                    switch (type)
                    {
                        case 0x12:
                            Send(Prelogin());
                            break;
                        case 0x10:
                            Send(Login());
                            break;
                        case 0x01:
                            Send(Batch(message));
                            break;
                        case 0x03:
                            Send(Rpc(message));
                            break;
                        case 0x0E:
                            Send(TransactionRequest(message));
                            break;
                        case 0x06:
                            Send(Done(0xFD, DoneAttention, 0));
                            break;
                    }
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                _connection?.Dispose();
                _client.Close();
            }
        }

        #region Messages

        private byte[]? ReadMessage(out byte type)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadExactly(header))
                {
                    return null;
                }
                type = header[0];
                var body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadExactly(body))
                {
                    return null;
                }
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0)
                {
                    return message.ToArray();
                }
            }
        }

        private bool ReadExactly(byte[] buffer)
        {
            var read = 0;
            while (read < buffer.Length)
            {
                var count = _stream.Read(buffer, read, buffer.Length - read);
                if (count == 0)
                {
                    return false;
                }
                read += count;
            }
            return true;
        }

        private void Send(byte[] message)
        {
            var offset = 0;
            do
            {
                var length = Math.Min(PacketSize - 8, message.Length - offset);
                var last = offset + length == message.Length;
                var packet = new byte[length + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)(packet.Length >> 8);
                packet[3] = (byte)packet.Length;
                packet[5] = 0x33;
                packet[6] = ++_packetId;
                Buffer.BlockCopy(message, offset, packet, 8, length);
                _stream.Write(packet, 0, packet.Length);
                offset += length;
            }
            while (offset < message.Length);
        }

        private static byte[] Prelogin()
        {
            // Option table (token, offset, length; big-endian) then the data: VERSION, ENCRYPTION
            // not supported, INSTOPT, THREADID (empty) and MARS off.
            var options = new (byte Token, byte[] Data)[]
            {
                (0x00, new byte[] { 16, 0, 0, 0, 0, 0 }),
                (0x01, new byte[] { 0x02 }),
                (0x02, new byte[] { 0x00 }),
                (0x03, new byte[0]),
                (0x04, new byte[] { 0x00 })
            };
            var table = new MemoryStream();
            var data = new MemoryStream();
            var offset = options.Length * 5 + 1;
            foreach (var option in options)
            {
                table.Write(new[] { option.Token, (byte)(offset >> 8), (byte)offset, (byte)(option.Data.Length >> 8), (byte)option.Data.Length });
                data.Write(option.Data);
                offset += option.Data.Length;
            }
            table.WriteByte(0xFF);
            data.WriteTo(table);
            return table.ToArray();
        }

        /// <summary>
        /// The login message is never read here. Any login name and password are accepted, and the
        /// client's requested database and packet size are ignored, whereas SQL Server checks the
        /// credentials and applies those requests. The database reported back is whichever one the
        /// PostgreSQL connection opened.
        /// </summary>
        private byte[] Login()
        {
            _connection = new NpgsqlConnection(_postgresConnectionString);
            _connection.Open();
            try
            {
                // GETDATE() reads the clock in the session's zone: the one this machine's programs use.
                using (var command = new NpgsqlCommand("SET TIME ZONE '" + TimeZoneInfo.Local.Id.Replace("'", "") + "'", _connection))
                {
                    command.ExecuteNonQuery();
                }
            }
            catch (PostgresException)
            {
            }

            var tokens = new TokenWriter();
            tokens.EnvChange(1, Encoding.Unicode.GetBytes(_connection.Database), true);
            tokens.EnvChange(7, new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }, false);
            tokens.EnvChange(4, Encoding.Unicode.GetBytes(PacketSize.ToString()), true);
            var serverName = "StandIn";
            tokens.Token(0xAD, body =>
            {
                body.Write((byte)1);
                body.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                body.BVarChar(serverName);
                body.Write(new byte[] { 16, 0, 0, 0 });
            });
            tokens.Done(0xFD, 0, 0);
            return tokens.ToArray();
        }

        private static byte[] Done(byte token, ushort status, long count)
        {
            var tokens = new TokenWriter();
            tokens.Done(token, status, count);
            return tokens.ToArray();
        }

        #endregion

        #region Requests

        /// <summary>
        /// Only begin, commit and rollback are acted on, and a begin request's isolation level and
        /// transaction name are not read, whereas SQL Server applies them. Any other request type
        /// gets a bare DONE.
        /// </summary>
        private byte[] TransactionRequest(byte[] message)
        {
            var reader = new BinaryReader(new MemoryStream(message));
            reader.BaseStream.Position = reader.ReadInt32();
            var request = reader.ReadUInt16();
            var tokens = new TokenWriter();
            var id = BitConverter.GetBytes(_transactionId);
            switch (request)
            {
                case 5:
                    _transaction = _connection!.BeginTransaction();
                    id = BitConverter.GetBytes(++_transactionId);
                    tokens.EnvChange(8, id, false);
                    break;
                case 7:
                    _transaction?.Commit();
                    _transaction = null;
                    tokens.EnvChange(9, new byte[0], false, id);
                    break;
                case 8:
                    _transaction?.Rollback();
                    _transaction = null;
                    tokens.EnvChange(10, new byte[0], false, id);
                    break;
            }
            tokens.Done(0xFD, 0, 0);
            return tokens.ToArray();
        }

        private byte[] Batch(byte[] message)
        {
            var headersLength = BitConverter.ToInt32(message, 0);
            var text = Encoding.Unicode.GetString(message, headersLength, message.Length - headersLength);
            var tokens = new TokenWriter();
            Execute(tokens, text, new List<Parameter>(), false);
            return tokens.ToArray();
        }

        private byte[] Rpc(byte[] message)
        {
            var reader = new TdsReader(message);
            reader.Position = reader.ReadInt32();
            var nameLength = reader.ReadUInt16();
            string procedure = nameLength == 0xFFFF ? "#" + reader.ReadUInt16() : reader.ReadUnicode(nameLength);
            reader.ReadUInt16();
            var parameters = new List<Parameter>();
            while (reader.Position < message.Length && reader.Peek() != 0xFF && reader.Peek() != 0x80)
            {
                parameters.Add(reader.ReadParameter());
            }

            var tokens = new TokenWriter();
            // Of the numbered system procedures only id 10 is run here. Any other id becomes a
            // name such as #11 and is called as a PostgreSQL function, where SQL Server would
            // serve the procedure itself.
            if (procedure == "#10")
            {
                // sp_executesql: the statement, its declarations, then the parameters.
                Execute(tokens, (string)parameters[0].Value!, parameters.GetRange(Math.Min(2, parameters.Count), Math.Max(0, parameters.Count - 2)), true);
            }
            else
            {
                CallProcedure(tokens, procedure, parameters);
            }
            return tokens.ToArray();
        }

        /// <summary>
        /// A stored procedure is a PostgreSQL function of the same name; its input parameters are
        /// passed by name and its output parameters are read from the function's result columns.
        /// </summary>
        private void CallProcedure(TokenWriter tokens, string procedure, List<Parameter> parameters)
        {
            var inputs = parameters.FindAll(parameter => !parameter.Output);
            var arguments = new List<string>();
            for (var index = 0; index < inputs.Count; index++)
            {
                arguments.Add(inputs[index].Name.TrimStart('@') + " => $" + (index + 1));
            }
            var sql = "SELECT * FROM " + procedure + "(" + string.Join(", ", arguments) + ")";
            var result = Run(tokens, sql, inputs, true, false);
            if (result == null)
            {
                return;
            }
            tokens.ReturnStatus();
            for (var index = 0; index < parameters.Count; index++)
            {
                var parameter = parameters[index];
                if (!parameter.Output)
                {
                    continue;
                }
                var column = result.Columns.FindIndex(candidate => string.Equals(candidate.Name, parameter.Name.TrimStart('@'), StringComparison.OrdinalIgnoreCase));
                // An output parameter with no result column of its name gets no RETURNVALUE token,
                // whereas SQL Server returns every output parameter.
                if (column >= 0)
                {
                    tokens.ReturnValue((ushort)index, parameter.Name, result.Columns[column], result.Rows.Count > 0 ? result.Rows[0][column] : null);
                }
            }
            tokens.Done(0xFE, 0, 0);
        }

        private void Execute(TokenWriter tokens, string text, List<Parameter> parameters, bool inProcedure)
        {
            var names = parameters.ConvertAll(parameter => parameter.Name);
            string sql;
            try
            {
                sql = SqlTranslator.Translate(text, names);
            }
            catch (Exception exception) when (exception is NotSupportedException || exception is FormatException)
            {
                tokens.Error(exception.Message);
                tokens.Done(inProcedure ? (byte)0xFE : (byte)0xFD, DoneError, 0);
                return;
            }
            if (Run(tokens, sql, parameters, inProcedure, true) != null && inProcedure)
            {
                tokens.ReturnStatus();
                tokens.Done(0xFE, 0, 0);
            }
        }

        /// <summary>
        /// Runs the PostgreSQL text and writes its result sets; inside a transaction a savepoint
        /// undoes a failed statement, so the transaction stays usable as on SQL Server. Answers the
        /// last result set, or null after writing the error.
        /// </summary>
        private ResultSet? Run(TokenWriter tokens, string sql, List<Parameter> parameters, bool inProcedure, bool writeResults)
        {
            var doneToken = inProcedure ? (byte)0xFF : (byte)0xFD;
            var results = new List<ResultSet>();
            var affected = 0;
            try
            {
                _transaction?.Save("tds");
                using (var command = new NpgsqlCommand(sql, _connection, _transaction))
                {
                    foreach (var parameter in parameters)
                    {
                        command.Parameters.Add(new NpgsqlParameter { Value = parameter.Value ?? DBNull.Value, NpgsqlDbType = parameter.Type });
                    }
                    using (var reader = command.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0)
                            {
                                results.Add(ResultSet.Read(reader));
                            }
                        }
                        while (reader.NextResult());
                        affected = Math.Max(0, reader.RecordsAffected);
                    }
                }
                _transaction?.Release("tds");
            }
            catch (PostgresException exception)
            {
                _transaction?.Rollback("tds");
                tokens.Error(exception.MessageText);
                tokens.Done(inProcedure ? (byte)0xFE : (byte)0xFD, DoneError, 0);
                return null;
            }

            if (!writeResults)
            {
                return results.Count > 0 ? results[results.Count - 1] : new ResultSet();
            }
            for (var index = 0; index < results.Count; index++)
            {
                var last = index == results.Count - 1 && !inProcedure;
                results[index].Write(tokens);
                tokens.Done(doneToken, (ushort)(DoneCount | (last ? 0 : DoneMore)), results[index].Rows.Count, true);
            }
            // Statements without rows get one DONE carrying Npgsql's total of affected rows for
            // the whole text, whereas SQL Server sends a DONE for each statement. When result sets
            // are present, these counts are not sent at all.
            if (results.Count == 0)
            {
                tokens.Done(doneToken, (ushort)(DoneCount | (inProcedure ? DoneMore : 0)), affected);
                return new ResultSet();
            }
            return results[results.Count - 1];
        }

        #endregion
    }
}
