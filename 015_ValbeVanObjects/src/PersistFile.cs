/*
 * Loads and saves one object of type T as JSON in a file under a given folder. Subclasses provide
 * GetDefault, which is used whenever the file is missing or holds JSON null. Save creates the
 * folder if needed and replaces the whole file. Malformed JSON is not caught, so it throws from
 * Get.
 */
using System.IO;
using Newtonsoft.Json;

namespace ValbeVan.Objects
{
    public abstract class PersistFile<T> where T : class
    {
        
        public abstract T GetDefault();

        private readonly string _path;
        private readonly string _filePath;

        public PersistFile(string path, string filename)
        {
            _path = path;
            _filePath = Path.Combine(_path, filename);
        }

        public T Get()
        {
            if (File.Exists(_filePath))
            {
                using (var reader = new StreamReader(_filePath))
                {
                    return JsonConvert.DeserializeObject<T>(reader.ReadToEnd()) ?? GetDefault();
                }
            }
            return GetDefault();
        }

        public void Save(T settings)
        {
            if (!Directory.Exists(_path)) { Directory.CreateDirectory(_path); }
            using (var writer = new StreamWriter(_filePath))
            {
                writer.Write(JsonConvert.SerializeObject(settings));
            }
        }
    }
}
