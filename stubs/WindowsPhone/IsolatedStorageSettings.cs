// Stand-in for System.IO.IsolatedStorage.IsolatedStorageSettings of Windows Phone 7.1: the application's
// settings (strings and byte arrays), kept in a file of .NET's isolated storage so that they outlive the program.
using System.Collections.Generic;
using System.IO;

namespace System.IO.IsolatedStorage
{
    public class IsolatedStorageSettings
    {
        private const string FileName = "ApplicationSettings";

        private static readonly IsolatedStorageSettings applicationSettings = new IsolatedStorageSettings();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return applicationSettings; }
        }

        public object this[string key]
        {
            get
            {
                return Read()[key];
            }

            set
            {
                Dictionary<string, object> values = Read();
                // Each set rewrites the file at once; the real class keeps values in memory until
                // Save is called or the app closes.
                values[key] = value;
                Write(values);
            }
        }

        public bool Contains(string key)
        {
            return Read().ContainsKey(key);
        }

        private static Dictionary<string, object> Read()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            if (store.FileExists(FileName))
            {
                using (BinaryReader reader = new BinaryReader(store.OpenFile(FileName, FileMode.Open)))
                {
                    for (int count = reader.ReadInt32(); count > 0; count--)
                    {
                        string key = reader.ReadString();
                        values[key] = reader.ReadBoolean() ? (object)reader.ReadString() : reader.ReadBytes(reader.ReadInt32());
                    }
                }
            }

            return values;
        }

        private static void Write(Dictionary<string, object> values)
        {
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            using (BinaryWriter writer = new BinaryWriter(store.OpenFile(FileName, FileMode.Create)))
            {
                writer.Write(values.Count);
                foreach (KeyValuePair<string, object> pair in values)
                {
                    writer.Write(pair.Key);
                    string text = pair.Value as string;
                    writer.Write(text != null);
                    if (text != null)
                    {
                        writer.Write(text);
                    }
                    else
                    {
                        // Only strings and byte arrays are stored here, and any other value
                        // throws; the real class serializes other types too.
                        byte[] bytes = (byte[])pair.Value;
                        writer.Write(bytes.Length);
                        writer.Write(bytes);
                    }
                }
            }
        }
    }
}
