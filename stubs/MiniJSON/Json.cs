// Replacement of outside code: the MiniJSON writer, written from the game's calls and handed on to
// System.Text.Json (dictionaries, lists, strings, whole numbers, doubles, bools).
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj);
        }
    }
}
