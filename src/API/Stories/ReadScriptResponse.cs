/*
 * Builds a story-script response from the server dictionary. The "script" value is itself a JSON
 * string, so it is parsed a second time into a list of command dictionaries and each one becomes a
 * Command. View contents and the writer name are copied across, and properties whose value is
 * missing or empty stay null.
 */
using System.Collections.Generic;
using MiniJSON;
using Lorderix.Scripts;
using System.Linq;
using Lorderix.Structures;

namespace Lorderix.API.Stories
{
    public sealed class ReadScriptResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string Script = "script";
            public const string ViewContents = "view_contents";
            public const string WriterName = "writer_name";
        }

        public ReadScriptResponse() : base() { }

        public List<Command> ScriptCommands { get; private set; }
        public List<ViewContent> ViewContents { get; private set; }
        public string WriterName { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            var scriptString = dictionary.GetValue<string>(ValueKey.Script);
            if (! string.IsNullOrEmpty(scriptString))
            {
                // The script arrives as encoded JSON text and is deserialized here; a top level
                // that is not an array makes this cast throw.
                List<object> list = (List<object>)Json.Deserialize(scriptString);
                // Entries for which Command.Create returns null are dropped, so the list can be
                // shorter than the JSON array.
                ScriptCommands = list.Select(a => Command.Create((Dictionary<string, object>)a)).Where(a => a != null).ToList();
            }
            if (dictionary.ContainsKey(ValueKey.ViewContents) && dictionary.GetValue(ValueKey.ViewContents) != null)
            {
                ViewContents = Entity.ConvertToList<ViewContent>(dictionary.GetValue(ValueKey.ViewContents));
            }
            WriterName = dictionary.GetValue<string>(ValueKey.WriterName);
        }
    }
}
