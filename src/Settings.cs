using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Virtual_NumPad
{
    /// <summary>
    /// Настройки приложения, хранятся в XML-файле в папке данных пользователя
    /// </summary>
    public class Settings : INotifyPropertyChanged
    {
        public static readonly string FilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Virtual NumPad", "settings.xml");

        public event PropertyChangedEventHandler PropertyChanged;

        public bool EnableHotKeys; // Слежка за горячими клавишами
        public Keys NumPadKey = Keys.None; // Показать / скрыть клавиатуру

        private double transparent = 0.8;
        /// <summary>
        /// Непрозрачность клавиатуры, когда мышь не над ней (до 1)
        /// </summary>
        public double Transparent
        {
            get { return transparent; }
            set
            {
                transparent = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Transparent)));
            }
        }

        // При первом запуске файла нет - настройки по умолчанию
        public static Settings Load(string path)
        {
            if (!File.Exists(path)) return new Settings();
            using (var stream = File.OpenRead(path))
                return (Settings)new XmlSerializer(typeof(Settings)).Deserialize(stream);
        }

        public void Save(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var stream = File.Create(path))
                new XmlSerializer(typeof(Settings)).Serialize(stream, this);
        }
    }
}
