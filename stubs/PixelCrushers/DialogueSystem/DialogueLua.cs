// Stand-in for PixelCrushers.DialogueSystem.DialogueLua (Dialogue System): the database's Lua tables (Actor, Item, Variable, Conversation, Keyword).
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using MoonSharp.Interpreter;

namespace PixelCrushers.DialogueSystem
{
    public static class DialogueLua
    {
        public const string Untouched = "Untouched";
        public const string WasDisplayed = "WasDisplayed";
        public const string WasOffered = "WasOffered";

        static readonly string[] s_tableNames = { "Actor", "Item", "Location", "Variable", "Conversation", "Keyword" };

        internal static void InitializeTables(Script script)
        {
            foreach (var name in s_tableNames) script.Globals[name] = new Table(script);
            if (DialogueManager.hasInstance || DialogueManager.masterDatabase != null)
                AddDatabase(script, DialogueManager.masterDatabase);
        }

        internal static void AddDatabase(DialogueDatabase database) => AddDatabase(Lua.environment, database);

        static void AddDatabase(Script script, DialogueDatabase database)
        {
            if (database == null) return;
            foreach (var actor in database.actors) AddAsset(script, "Actor", actor.Name, actor.fields);
            foreach (var keyword in database.keywords) AddAsset(script, "Keyword", keyword.Name, keyword.fields);
            var variables = script.Globals.Get("Variable").Table;
            foreach (var variable in database.variables)
            {
                var index = StringToTableIndex(variable.Name);
                if (variables.Get(index).IsNil())
                    variables[index] = FieldToLua(variable.InitialValue, variable.Type);
            }
            var conversations = script.Globals.Get("Conversation").Table;
            foreach (var conversation in database.conversations)
            {
                if (!conversations.Get(conversation.id).IsNil()) continue;
                var t = FieldsToTable(script, conversation.fields);
                t["Dialog"] = new Table(script);
                conversations[conversation.id] = t;
            }
        }

        static void AddAsset(Script script, string tableName, string name, List<Field> fields)
        {
            var table = script.Globals.Get(tableName).Table;
            var index = StringToTableIndex(name);
            if (table.Get(index).IsNil()) table[index] = FieldsToTable(script, fields);
        }

        static Table FieldsToTable(Script script, List<Field> fields)
        {
            var t = new Table(script);
            foreach (var f in fields)
                if (!string.IsNullOrEmpty(f.title)) t[StringToTableIndex(f.title)] = FieldToLua(f.value, f.type);
            return t;
        }

        static DynValue FieldToLua(string value, FieldType type)
        {
            switch (type)
            {
                case FieldType.Boolean: return DynValue.NewBoolean(string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase));
                case FieldType.Number:
                case FieldType.Actor:
                case FieldType.Item:
                case FieldType.Location:
                    return DynValue.NewNumber(double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0);
                default: return DynValue.NewString(value ?? string.Empty);
            }
        }

        // Characters that Lua table keys can't carry become underscores, as the Dialogue System does.
        public static string StringToTableIndex(string s)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            var sb = new StringBuilder(s.Length);
            foreach (var c in s) sb.Append(" -()\"'[]{}.,:;!?<>/\\|".IndexOf(c) >= 0 ? '_' : c);
            return sb.ToString();
        }

        static Table GetTable(string tableName) => Lua.environment.Globals.Get(tableName).Table;

        static Table GetOrAddRecord(string tableName, string element)
        {
            var table = GetTable(tableName);
            var index = StringToTableIndex(element);
            var record = table.Get(index);
            if (record.Type == DataType.Table) return record.Table;
            var t = new Table(Lua.environment);
            table[index] = t;
            return t;
        }

        public static Lua.Result GetVariable(string variable) => new Lua.Result(GetTable("Variable").Get(StringToTableIndex(variable)));

        public static void SetVariable(string variable, object value) =>
            GetTable("Variable")[StringToTableIndex(variable)] = Lua.ToLua(value);

        static void SetTableField(string table, string element, string field, object value) =>
            GetOrAddRecord(table, element)[StringToTableIndex(field)] = Lua.ToLua(value);

        public static void SetKeywordField(string keyword, string field, object value) => SetTableField("Keyword", keyword, field, value);

        static Table GetDialogTable(int conversationID)
        {
            var conversations = GetTable("Conversation");
            var conversation = conversations.Get(conversationID);
            if (conversation.Type != DataType.Table)
            {
                conversation = DynValue.NewTable(Lua.environment);
                conversations[conversationID] = conversation;
            }
            var dialog = conversation.Table.Get("Dialog");
            if (dialog.Type != DataType.Table)
            {
                dialog = DynValue.NewTable(Lua.environment);
                conversation.Table["Dialog"] = dialog;
            }
            return dialog.Table;
        }

        // Conditions and scripts of the running conversation name its entries as Dialog[id].
        internal static void SetCurrentConversation(int conversationID) =>
            Lua.environment.Globals["Dialog"] = GetDialogTable(conversationID);

        public static string GetSimStatus(int conversationID, int entryID)
        {
            var entry = GetDialogTable(conversationID).Get(entryID);
            var status = entry.Type == DataType.Table ? entry.Table.Get("SimStatus") : DynValue.Nil;
            return status.Type == DataType.String ? status.String : Untouched;
        }

        public static string GetSimStatus(DialogueEntry entry) => entry == null ? Untouched : GetSimStatus(entry.conversationID, entry.id);

        /// <summary>
        /// This stub records SimStatus on every call. The Dialogue System keeps it only when the
        /// Dialogue Manager's Include SimStatus setting is on.
        /// </summary>
        public static void SetSimStatus(int conversationID, int entryID, string simStatus)
        {
            var dialog = GetDialogTable(conversationID);
            var entry = dialog.Get(entryID);
            if (entry.Type != DataType.Table)
            {
                entry = DynValue.NewTable(Lua.environment);
                dialog[entryID] = entry;
            }
            entry.Table["SimStatus"] = simStatus;
        }

        public static void SetSimStatus(DialogueEntry entry, string simStatus)
        {
            if (entry != null) SetSimStatus(entry.conversationID, entry.id, simStatus);
        }
    }
}
