// Stands in for the wire format of NetCoreRPC (the maker's RPC library, not served here): a call is
// the method name plus its arguments as JSON; over TCP each message is framed by a 4-byte length.
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace NetCoreRPC
{
    public enum ComType { Udp, Tcp }

    internal sealed class RpcCall
    {
        public string Method { get; set; } = "";
        public JsonElement[] Args { get; set; } = [];
    }

    internal static class RpcMessage
    {
        public static byte[] EncodeCall(string p_Method, object?[]? p_Args)
        {
            var call = new RpcCall
            {
                Method = p_Method,
                Args = (p_Args ?? []).Select(a => JsonSerializer.SerializeToElement(a, a?.GetType() ?? typeof(object))).ToArray()
            };
            return JsonSerializer.SerializeToUtf8Bytes(call);
        }

        public static RpcCall DecodeCall(ReadOnlySpan<byte> p_Data) => JsonSerializer.Deserialize<RpcCall>(p_Data)!;

        /// <summary>The public method of that name on the target's own type taking that many arguments.</summary>
        public static MethodInfo? FindMethod(Type p_Type, string p_Name, int p_ArgCount) =>
            p_Type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                  .FirstOrDefault(m => m.Name == p_Name && m.GetParameters().Length == p_ArgCount);

        public static void WriteFrame(NetworkStream p_Stream, byte[] p_Payload)
        {
            p_Stream.Write(BitConverter.GetBytes(p_Payload.Length));
            p_Stream.Write(p_Payload);
        }

        /// <summary>Reads one framed message, or null when the peer closed the connection.</summary>
        public static byte[]? ReadFrame(NetworkStream p_Stream)
        {
            byte[] header = new byte[4];
            if (!ReadExactly(p_Stream, header)) return null;
            byte[] payload = new byte[BitConverter.ToInt32(header)];
            return ReadExactly(p_Stream, payload) ? payload : null;
        }

        private static bool ReadExactly(NetworkStream p_Stream, byte[] p_Buffer)
        {
            int read = 0;
            while (read < p_Buffer.Length)
            {
                int n = p_Stream.Read(p_Buffer, read, p_Buffer.Length - read);
                if (n == 0) return false;
                read += n;
            }
            return true;
        }
    }
}
