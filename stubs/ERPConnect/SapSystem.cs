// Stands in for an SAP system: an ABAP system held in memory, loaded from the data file
// SapSystem.xml beside ERPConnect45.dll (or the file that the environment variable ECS_SAP_SYSTEM
// names). It holds the dictionary (tables with their rows, structures), the users, the function
// modules with their interfaces, SAP Queries and BW cubes. One copy is loaded per process and file,
// so every connection of a process sees the changes the others make.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ERPConnect
{
    /// <summary>An ABAP exception raised by a function module; the client sees its name.</summary>
    internal class AbapException : Exception
    {
        public AbapException(string name) : base(name) { }
    }

    internal class SapUser
    {
        public string Client;
        public string Name;
        public string Password;
        public string Ticket;
        public string SncName;
    }

    /// <summary>A dictionary field: DDIC type, length in characters or digits, decimals.</summary>
    internal class SapField
    {
        public string Name;
        public string DataType;
        public int Length;
        public int Decimals;
        public bool Key;
        public string Text;

        public RFCTYPE RfcType
        {
            get
            {
                switch (DataType)
                {
                    case "NUMC": return RFCTYPE.NUM;
                    case "DATS": return RFCTYPE.DATE;
                    case "TIMS": return RFCTYPE.TIME;
                    case "DEC":
                    case "CURR":
                    case "QUAN": return RFCTYPE.BCD;
                    case "INT4": return RFCTYPE.INT;
                    case "INT2": return RFCTYPE.INT2;
                    case "INT1": return RFCTYPE.INT1;
                    case "FLTP": return RFCTYPE.FLOAT;
                    case "STRG": return RFCTYPE.STRING;
                    case "RSTR": return RFCTYPE.XSTRING;
                    case "RAW": return RFCTYPE.BYTE;
                    default: return RFCTYPE.CHAR;
                }
            }
        }

        /// <summary>The one-letter ABAP type (C, N, D, T, P, I, s, b, F, g, y, X).</summary>
        public string InternalType
        {
            get
            {
                switch (RfcType)
                {
                    case RFCTYPE.NUM: return "N";
                    case RFCTYPE.DATE: return "D";
                    case RFCTYPE.TIME: return "T";
                    case RFCTYPE.BCD: return "P";
                    case RFCTYPE.INT: return "I";
                    case RFCTYPE.INT2: return "s";
                    case RFCTYPE.INT1: return "b";
                    case RFCTYPE.FLOAT: return "F";
                    case RFCTYPE.STRING: return "g";
                    case RFCTYPE.XSTRING: return "y";
                    case RFCTYPE.BYTE: return "X";
                    default: return "C";
                }
            }
        }

        /// <summary>The length in bytes; characters take two bytes on a Unicode system.</summary>
        public int ByteLength(bool unicode)
        {
            switch (RfcType)
            {
                case RFCTYPE.CHAR:
                case RFCTYPE.NUM:
                case RFCTYPE.DATE:
                case RFCTYPE.TIME: return unicode ? Length * 2 : Length;
                case RFCTYPE.BCD: return Length / 2 + 1;
                case RFCTYPE.INT: return 4;
                case RFCTYPE.INT2: return 2;
                case RFCTYPE.INT1: return 1;
                case RFCTYPE.FLOAT: return 8;
                case RFCTYPE.BYTE: return Length;
                default: return 8;
            }
        }

        public object Value(object value)
        {
            return AbapValue.Convert(Name, RfcType, Length, Decimals, value);
        }
    }

    /// <summary>A dictionary structure or table; a table also holds rows, one value per field.</summary>
    internal class SapStructure
    {
        public string Name;
        public string Text;
        public string TableClass;
        public List<SapField> Fields = new List<SapField>();
        public List<object[]> Rows;

        public int IndexOf(string fieldName)
        {
            return Fields.FindIndex(f => string.Equals(f.Name, fieldName, StringComparison.OrdinalIgnoreCase));
        }

        public RFCTableColumnCollection Columns(bool unicode)
        {
            RFCTableColumnCollection columns = new RFCTableColumnCollection(Name);
            foreach (SapField field in Fields)
                columns.Add(field.Name, field.RfcType, field.ByteLength(unicode), field.Decimals);
            return columns;
        }

        /// <summary>The key of a row as one text, for messages and look-ups.</summary>
        public string KeyText(object[] row)
        {
            return string.Join(" ", Fields.Select((f, i) => f.Key ? AbapValue.ToText(row[i]) : null).Where(v => v != null));
        }
    }

    internal class SapParameter
    {
        public string Name;
        /// <summary>export (client to SAP), import (SAP to client), changing or table.</summary>
        public string Direction;
        public SapField Scalar;
        public SapStructure Structure;
        /// <summary>The table field a parameter of a table function stands for.</summary>
        public string Field;
    }

    internal class SapFunctionModule
    {
        public string Name;
        public string Group;
        public string Text;
        /// <summary>The implementation: readtable, functionsearch, fieldinfo, structuredef, cubes, commit, getlist, getdetail, create, change, delete.</summary>
        public string Does;
        public SapStructure Table;
        public List<SapParameter> Parameters = new List<SapParameter>();
    }

    internal partial class SapSystem
    {
        private static readonly Dictionary<string, SapSystem> loaded = new Dictionary<string, SapSystem>(StringComparer.Ordinal);

        private readonly string sid;
        private readonly string systemNumber;
        private readonly string[] hosts;
        private readonly string sncName;
        private readonly string languageKey;
        private readonly string languageIso;
        private readonly List<SapUser> users = new List<SapUser>();
        private readonly Dictionary<string, SapStructure> dictionary = new Dictionary<string, SapStructure>(StringComparer.OrdinalIgnoreCase);
        private readonly List<SapFunctionModule> functions = new List<SapFunctionModule>();

        public bool Unicode { get; private set; }

        public SapQueryCatalog Queries { get; private set; }

        public SapCubeCatalog Cubes { get; private set; }

        private SapSystem(XElement system)
        {
            sid = (string)system.Attribute("sid");
            systemNumber = (string)system.Attribute("sysnr");
            hosts = ((string)system.Attribute("hosts") ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            sncName = (string)system.Attribute("snc");
            Unicode = (bool?)system.Attribute("unicode") ?? true;
            languageKey = (string)system.Attribute("language") ?? "E";
            languageIso = (string)system.Attribute("languageIso") ?? "EN";

            foreach (XElement user in system.Elements("user"))
                users.Add(new SapUser
                {
                    Client = (string)user.Attribute("client"),
                    Name = ((string)user.Attribute("name")).ToUpperInvariant(),
                    Password = (string)user.Attribute("password"),
                    Ticket = (string)user.Attribute("ticket"),
                    SncName = (string)user.Attribute("snc")
                });
            foreach (XElement structure in system.Elements().Where(e => e.Name == "structure" || e.Name == "table"))
                AddStructure(structure);
            foreach (XElement table in system.Elements("table"))
            {
                SapStructure definition = dictionary[(string)table.Attribute("name")];
                definition.Rows = table.Elements("row").Select(r => definition.Fields.Select(f => f.Value((string)r.Attribute(f.Name))).ToArray()).ToList();
            }
            AddDictionaryView();
            foreach (XElement function in system.Elements("function"))
                functions.Add(ReadFunction(function));
            Queries = new SapQueryCatalog(this, system);
            Cubes = new SapCubeCatalog(this, system);
        }

        /// <summary>The system a connection's host settings point at; no network is used.</summary>
        public static SapSystem Find(R3Connection connection)
        {
            SapSystem system = Load();
            string host = connection.UsesLoadBalancing ? connection.MessageServer : connection.Host;
            bool reached = system.hosts.Contains(host ?? string.Empty, StringComparer.OrdinalIgnoreCase) && (connection.UsesLoadBalancing
                ? string.Equals(connection.SID, system.sid, StringComparison.OrdinalIgnoreCase)
                : connection.SystemNumber.ToString("00", CultureInfo.InvariantCulture) == system.systemNumber);
            if (!reached)
                throw new ERPException(string.Format(CultureInfo.InvariantCulture, "partner '{0}:sapgw{1:00}' not reached", host, connection.SystemNumber));
            return system;
        }

        private static SapSystem Load()
        {
            string path = Environment.GetEnvironmentVariable("ECS_SAP_SYSTEM");
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(Path.GetDirectoryName(typeof(SapSystem).Assembly.Location), "SapSystem.xml");
                if (!File.Exists(path))
                    path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SapSystem.xml");
            }
            path = Path.GetFullPath(path);
            lock (loaded)
            {
                SapSystem system;
                if (!loaded.TryGetValue(path, out system))
                {
                    if (!File.Exists(path))
                        throw new ERPException("The SAP system's data file " + path + " does not exist.");
                    system = new SapSystem(XDocument.Load(path).Root);
                    loaded.Add(path, system);
                }
                return system;
            }
        }

        public void Logon(R3Connection connection)
        {
            CheckLanguage(connection);
            // A real system identifies an SNC user by the name in its SNC credential; this stub
            // instead takes the operating system's user name and looks for a user whose snc
            // attribute matches it in the client, and no password is checked on this path.
            if (connection.SNCSettings != null && connection.SNCSettings.Enabled)
            {
                if (sncName == null || !string.Equals(connection.SNCSettings.PartnerName, sncName, StringComparison.OrdinalIgnoreCase))
                    throw new ERPException("SNC partner name " + connection.SNCSettings.PartnerName + " is not the name of this system");
                string osUser = Environment.UserName;
                SapUser sncUser = users.FirstOrDefault(u => u.Client == connection.Client && string.Equals(u.SncName, osUser, StringComparison.OrdinalIgnoreCase));
                if (sncUser == null)
                    throw new ERPException("SNC name " + osUser + " has no user in client " + connection.Client);
                return;
            }
            CheckClient(connection.Client);
            SapUser user = users.FirstOrDefault(u => u.Client == connection.Client && u.Name == (connection.UserName ?? string.Empty).ToUpperInvariant());
            if (user == null || user.Password != connection.Password)
                throw new ERPException("Name or Password is incorrect (repeat logon)");
        }

        /// <summary>Logs on with an SAP logon ticket: the ticket names the user it was issued to.</summary>
        public void LogonWithTicket(R3Connection connection, string ticket)
        {
            CheckLanguage(connection);
            CheckClient(connection.Client);
            // The ticket is only compared as text with the ticket attribute stored for a user of
            // the client; a real SAP logon ticket is verified by its digital signature.
            SapUser user = users.FirstOrDefault(u => u.Client == connection.Client && u.Ticket != null && u.Ticket == ticket);
            if (user == null)
                throw new ERPException("SAP logon ticket is not valid");
        }

        private void CheckClient(string client)
        {
            if (!users.Any(u => u.Client == client))
                throw new ERPException("Client " + client + " is not available in this system");
        }

        private void CheckLanguage(R3Connection connection)
        {
            // Only the one language of the data file is accepted, by its one-letter key or its ISO
            // code, and an empty language is filled in with the key; a real system accepts any
            // installed language.
            if (string.IsNullOrEmpty(connection.Language))
                connection.Language = languageKey;
            else if (!string.Equals(connection.Language, languageKey, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(connection.Language, languageIso, StringComparison.OrdinalIgnoreCase))
                throw new ERPException("Language " + connection.Language + " is not installed in this system");
        }

        public SapStructure Structure(string name)
        {
            SapStructure structure;
            dictionary.TryGetValue(name ?? string.Empty, out structure);
            return structure;
        }

        public RFCFunction CreateFunction(R3Connection connection, string name)
        {
            SapFunctionModule module = functions.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
            if (module == null)
                throw new ERPException("NO_FUNCTION_FOUND: function module " + name + " does not exist");
            RFCFunction function = new RFCFunction(connection, module.Name);
            foreach (SapParameter parameter in module.Parameters)
            {
                if (parameter.Direction == "table")
                {
                    function.Tables.Add(new RFCTable(parameter.Name, parameter.Structure.Columns(Unicode)));
                    continue;
                }
                RFCParameter rfcParameter = parameter.Structure != null
                    ? new RFCParameter(parameter.Name, RFCTYPE.STRUCTURE, parameter.Structure.Fields.Sum(f => f.ByteLength(Unicode)), 0, parameter.Structure.Name, parameter.Structure.Columns(Unicode))
                    : new RFCParameter(parameter.Name, parameter.Scalar.RfcType, parameter.Scalar.ByteLength(Unicode), parameter.Scalar.Decimals, parameter.Scalar.DataType, null);
                (parameter.Direction == "export" ? function.Exports : parameter.Direction == "import" ? function.Imports : function.Changings).Add(rfcParameter);
            }
            return function;
        }

        /// <summary>Runs a function module; an ABAP exception reaches the client as an ERPException.</summary>
        public void Execute(RFCFunction function)
        {
            SapFunctionModule module = functions.First(f => f.Name == function.Name);
            try
            {
                // Every function call of every connection to this system runs one at a time under
                // this lock, whereas a real system runs calls in parallel work processes.
                lock (this)
                    Run(module, function);
            }
            catch (AbapException ex)
            {
                throw new ERPException(ex.Message);
            }
        }

        private void AddStructure(XElement element)
        {
            SapStructure structure = new SapStructure
            {
                Name = (string)element.Attribute("name"),
                Text = (string)element.Attribute("text") ?? string.Empty,
                TableClass = (string)element.Attribute("class") ?? (element.Name == "table" ? "TRANSP" : "INTTAB")
            };
            foreach (XElement field in element.Elements("field"))
                structure.Fields.Add(ReadField(field));
            dictionary.Add(structure.Name, structure);
        }

        /// <summary>A field given by type="DDIC type" length decimals, or like="STRUCTURE-FIELD".</summary>
        private SapField ReadField(XElement element)
        {
            string like = (string)element.Attribute("like");
            SapField field;
            if (like != null)
            {
                string[] parts = like.Split('-');
                SapField source = dictionary[parts[0]].Fields[dictionary[parts[0]].IndexOf(parts[1])];
                field = new SapField { DataType = source.DataType, Length = source.Length, Decimals = source.Decimals, Text = source.Text };
            }
            else
            {
                string type = (string)element.Attribute("type");
                field = new SapField
                {
                    DataType = type,
                    Length = (int?)element.Attribute("length") ?? DefaultLength(type),
                    Decimals = (int?)element.Attribute("decimals") ?? 0
                };
            }
            field.Name = (string)element.Attribute("name");
            field.Key = (bool?)element.Attribute("key") ?? false;
            field.Text = (string)element.Attribute("text") ?? field.Text ?? string.Empty;
            return field;
        }

        /// <summary>The output length of the types that have a fixed one.</summary>
        private static int DefaultLength(string type)
        {
            switch (type)
            {
                case "INT4": return 10;
                case "INT2": return 5;
                case "INT1": return 3;
                case "FLTP": return 16;
                case "DATS": return 8;
                case "TIMS": return 6;
                default: return 0;
            }
        }

        private SapFunctionModule ReadFunction(XElement element)
        {
            SapFunctionModule module = new SapFunctionModule
            {
                Name = (string)element.Attribute("name"),
                Group = (string)element.Attribute("group") ?? string.Empty,
                Text = (string)element.Attribute("text") ?? string.Empty,
                Does = (string)element.Attribute("does"),
                Table = Structure((string)element.Attribute("table"))
            };
            foreach (XElement parameter in element.Elements())
            {
                string structure = (string)parameter.Attribute("structure");
                module.Parameters.Add(new SapParameter
                {
                    Name = (string)parameter.Attribute("name"),
                    Direction = parameter.Name.LocalName,
                    Structure = structure == null ? null : dictionary[structure],
                    Scalar = structure == null ? ReadField(parameter) : null,
                    Field = (string)parameter.Attribute("field")
                });
            }
            return module;
        }

        /// <summary>DD02V, the dictionary's list of tables and structures with their texts.</summary>
        private void AddDictionaryView()
        {
            // The real DD02V view has many more fields than these four, and its rows here are
            // built once from the structures loaded so far, so DD02V lists itself but none of the
            // rows added later.
            SapStructure view = new SapStructure { Name = "DD02V", Text = "Tables and structures with texts", TableClass = "VIEW" };
            view.Fields.Add(new SapField { Name = "TABNAME", DataType = "CHAR", Length = 30, Key = true, Text = "Table name" });
            view.Fields.Add(new SapField { Name = "DDLANGUAGE", DataType = "LANG", Length = 1, Key = true, Text = "Language" });
            view.Fields.Add(new SapField { Name = "TABCLASS", DataType = "CHAR", Length = 8, Text = "Table category" });
            view.Fields.Add(new SapField { Name = "DDTEXT", DataType = "CHAR", Length = 60, Text = "Short description" });
            dictionary.Add(view.Name, view);
            view.Rows = dictionary.Values.OrderBy(s => s.Name, StringComparer.Ordinal)
                .Select(s => new object[] { s.Name, languageKey, s.TableClass, s.Text }).ToList();
        }
    }
}
