/*
 * Shows and edits the app settings held in the shared MainWindow.settings, including turning the
 * global keyboard hook on or off and recording one hotkey for the numpad action. Pressing the edit
 * button calls NewHotKey, which sets the static keyAdd flag, points tbHotKey at the label and
 * starts a pulsing background on its border. The next key-up reaches Window_PreviewKeyUp, which
 * turns the WPF key into a Forms Keys value, stores it in the settings and calls StopHotKey to
 * stop the pulse and redraw the label. The clear button, Escape and closing the window all reset
 * keyAdd; closing also saves the settings and clears MainWindow._openSetingsWin, which the tray
 * menu checks before opening another settings window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Forms;

namespace Virtual_NumPad
{
    /// <summary>
    /// Логика взаимодействия для SettingsWin.xaml
    /// </summary>
    public partial class SettingsWin : Window
    {
        /// <summary>
        /// Built once in the constructor: it fades from the window's base colour to a highlight
        /// colour and back, 0.8 s each way, repeating until a BeginAnimation call with null removes
        /// it.
        /// </summary>
        ColorAnimation animation;

        #region Переменные

        /// <summary>
        /// A single brush instance is placed on the hotkey border and animated in place. Its colour
        /// equals the animation's From value, so removing the animation leaves the border in its
        /// resting colour.
        /// </summary>
        private SolidColorBrush brush = new BrushConverter().ConvertFromString("#FFFBF9EE") as SolidColorBrush;

        /// <summary>
        /// When not None, this overrides the key read in Window_PreviewKeyUp. NewHotKey and
        /// StopHotKey both reset it to None.
        /// </summary>
        public static Keys SpecialKey; // Левый и правый эквиваленты Shift, Ctrl, Alt
        /// <summary>
        /// Set by NewHotKey to the label being edited; it stays null until the first edit.
        /// </summary>
        TextBlock tbHotKey;
        /// <summary>
        /// True only between pressing the edit button and the next key-up, clear, Escape or closing
        /// of the window; while false, key-ups are swallowed but ignored.
        /// </summary>
        public static bool keyAdd; // Проверка для нового хоткея.
        /// <summary>
        /// Chooses what the next recorded key-up does: NumPad stores the key, None clears the
        /// setting.
        /// </summary>
        HotKeys hotKey; // Хоткей для какого действия


        enum HotKeys
        {
            NumPad,
            None
        }

        #endregion

        /// <summary>
        /// Builds the pulse animation, binds to the shared settings and sets the open-window flag
        /// so the tray menu will not open a second copy. It then fills the checkbox and the current
        /// hotkey label.
        /// </summary>
        public SettingsWin()
        {
            InitializeComponent();

            animation = new ColorAnimation
            {
                 From = (Color)ColorConverter.ConvertFromString("#FFFBF9EE"),
                 To = (Color)ColorConverter.ConvertFromString("#FFE3EC49"),
                 Duration = new Duration(TimeSpan.FromSeconds(0.8)),
                 AutoReverse = true,
                 RepeatBehavior = RepeatBehavior.Forever
            };

            this.DataContext = MainWindow.settings;
            MainWindow._openSetingsWin = true;

            cbEnableHotKeys.IsChecked = MainWindow.settings.EnableHotKeys;

            // Отображение текущих горячих клавиш
            hotKeyNumPad.Text = ConvertNameKey(MainWindow.settings.NumPadKey.ToString());
        }


        // закрытие окна настроек
        void Window_Closed(object sender, EventArgs e)
        {
            // Saves on every close, so changes made in this window are written even if nothing
            // else saves them.
            MainWindow.SaveSettings(); // сохранение настроек
            MainWindow._openSetingsWin = false;
            // Without this, a later settings window would treat its first key-up as a hotkey even
            // though no edit button was pressed.
            keyAdd = false; // незаконченная запись хоткея не переходит в следующее окно
            brush.BeginAnimation(SolidColorBrush.ColorProperty, null);
        }

        #region Событие, когда мыш кнопка нажата на ползунок прозрачности - окно приложения делается видимым

        private void slTransparent_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Passing null removes any running opacity animation on the main window, so its
            // Opacity returns to its base value while the slider is dragged.
            MainWindow.mainWin.BeginAnimation(Window.OpacityProperty, null);
        }

        #endregion


        #region Способ конвертации отображения названия клавиш

        /// <summary>
        /// Maps a Keys.ToString() name to a short display label; names not listed come back
        /// unchanged. For example, "D7" becomes "7" and "NumPad5" becomes "Num 5", while "F5" and
        /// "None" stay as they are. Paired cases such as Oem3/Oemtilde cover enum aliases that
        /// share one value, because ToString may return either name.
        /// </summary>
        private string ConvertNameKey(string name)
        {
            switch (name)
            {

                case "LButton":
                    name = "ЛКМ";
                    break;
                case "RButton":
                    name = "ПКМ";
                    break;
                case "MButton":
                    name = "СКМ";
                    break;
                case "Oem3":
                case "Oemtilde":
                    name = "`";
                    break;
                case "Capital":
                    name = "Caps Lock";
                    break;
                case "System":
                    name = "Alt";
                    break;
                case "OemMinus":
                    name = "-";
                    break;
                case "OemPlus":
                case "Oemplus":
                    name = "=";
                    break;
                case "Oem5":
                    name = "\\|";
                    break;
                case "Return":
                    name = "Enter";
                    break;
                case "Insert":
                    name = "Ins";
                    break;
                case "Delete":
                    name = "Del";
                    break;
                case "PageUp":
                    name = "PgUp";
                    break;
                case "Next":
                    name = "PgDn";
                    break;
                case "OemOpenBrackets":
                    name = "[{";
                    break;
                case "Oem6":
                    name = "]}";
                    break;
                case "Oem1":
                    name = ":;";
                    break;
                case "OemQuotes":
                case "Oem7":
                    name = "\"'";
                    break;
                case "OemComma":
                case "Oemcomma":
                    name = "<,";
                    break;
                case "OemPeriod":
                    name = ">.";
                    break;
                case "OemQuestion":
                    name = "?/";
                    break;
                case "LShiftKey":
                    name = "LeftShift";
                    break;
                case "RShiftKey":
                    name = "RightShift";
                    break;
                case "LControlKey":
                    name = "LeftCtrl";
                    break;
                case "RControlKey":
                    name = "RightCtrl";
                    break;

                case "D1":
                    name = "1";
                    break;
                case "D2":
                    name = "2";
                    break;
                case "D3":
                    name = "3";
                    break;
                case "D4":
                    name = "4";
                    break;
                case "D5":
                    name = "5";
                    break;
                case "D6":
                    name = "6";
                    break;
                case "D7":
                    name = "7";
                    break;
                case "D8":
                    name = "8";
                    break;
                case "D9":
                    name = "9";
                    break;
                case "D0":
                    name = "0";
                    break;

                case "Divide":
                    name = "Num /";
                    break;
                case "Multiply":
                    name = "Num *";
                    break;
                case "Decimal":
                    name = "Num .";
                    break;
                case "Subtract":
                    name = "Num -";
                    break;
                case "Add":
                    name = "Num +";
                    break;
                case "Enter":
                    name = "Num Enter";
                    break;
                case "NumPad1":
                    name = "Num 1";
                    break;
                case "NumPad2":
                    name = "Num 2";
                    break;
                case "NumPad3":
                    name = "Num 3";
                    break;
                case "NumPad4":
                    name = "Num 4";
                    break;
                case "NumPad5":
                    name = "Num 5";
                    break;
                case "NumPad6":
                    name = "Num 6";
                    break;
                case "NumPad7":
                    name = "Num 7";
                    break;
                case "NumPad8":
                    name = "Num 8";
                    break;
                case "NumPad9":
                    name = "Num 9";
                    break;
                case "NumPad0":
                    name = "Num 0";
                    break;

            }

            return name;
        }

        #endregion

        // Слежка за горячими клавишами комбинаций, вкл / викл
        private void cbEnableHotKeys_Click(object sender, RoutedEventArgs e)
        {
            // The hook is always stopped first and started again only when the box is checked.
            // Either way it ends up matching the checkbox.
            MainWindow.KeyboardHook.Stop();
            MainWindow.settings.EnableHotKeys = cbEnableHotKeys.IsChecked.Value;
            if (MainWindow.settings.EnableHotKeys)
            {
                MainWindow.KeyboardHook.Start();
            }
            MainWindow.mainWin.Show();
        }

        #region Нажатие для назначения горячих клавиш

        /// <summary>
        /// Handled is set before the keyAdd check, so every key-up in this window is swallowed even
        /// when no hotkey is being recorded. keyAdd is cleared at once, so only one key-up is
        /// recorded per press of the edit button.
        /// </summary>
        private void Window_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            e.Handled = true;

            if (!keyAdd) return;
            keyAdd = false;

            // Если было нажатие на Escape
            if (e.Key == Key.Escape)
            {
                // Escape cancels without changing the setting; the label is redrawn from the
                // stored key.
                StopHotKey();
                return;
            }

            // задание значения нажатой кнопке
            System.Windows.Forms.Keys key = (System.Windows.Forms.Keys)KeyInterop.VirtualKeyFromKey(e.Key);


            // Если был похват Alt, то переменна нажатой кнопке будет Alt, а не System
            if (e.Key.ToString() == "System")
                key = Keys.Alt;


            // Если был специальная запись - модификаторы, то назначается они.
            if (SpecialKey != Keys.None)
                key = SpecialKey;

            // Смена в зависимости какую кнопку надо изменить
            switch (hotKey)
            {
                // The numeric values of WPF virtual keys match Forms Keys. For example,
                // Key.NumPad5 gives Keys.NumPad5, which ConvertNameKey shows as "Num 5". Alt
                // arrives as Key.System and is stored as the Keys.Alt modifier value instead.
                case HotKeys.NumPad:
                    MainWindow.settings.NumPadKey = key;
                    break;
                case HotKeys.None:
                    MainWindow.settings.NumPadKey = Keys.None;
                    break;

            }

            // tbHotKey is set only by NewHotKey; this guard keeps the label update from running
            // before that.
            if (tbHotKey != null)
                tbHotKey.Text = ConvertNameKey(MainWindow.settings.NumPadKey.ToString());

            StopHotKey();
        }


        /// <summary>
        /// Ends a recording: it drops any modifier override, stops the pulse (the brush stays on
        /// the border in its resting colour) and shows the stored key's label.
        /// </summary>
        void StopHotKey()
        {
            SpecialKey = Keys.None;

            brush.BeginAnimation(SolidColorBrush.ColorProperty, null);

            // Отображения поля с текущей горячей клавишей
            tbHotKey.Text = ConvertNameKey(MainWindow.settings.NumPadKey.ToString());
        }


        /// <summary>
        /// Any running pulse is removed before a new one starts, so pressing edit twice does not
        /// stack animations. Only the NumPad case places the brush and a "..." placeholder on the
        /// label; other values only arm recording.
        /// </summary>
        void NewHotKey(HotKeys hotkey)
        {
            SpecialKey = Keys.None;

            brush.BeginAnimation(SolidColorBrush.ColorProperty, null);

            keyAdd = true;
            hotKey = hotkey;

            switch (hotKey)
            {
                case HotKeys.NumPad:
                    brHotKeyNumPad.Background = brush;
                    tbHotKey = hotKeyNumPad;

                    //показываем заметную анимацию
                    tbHotKey.Text = "...";
                    brush.BeginAnimation(SolidColorBrush.ColorProperty, animation);
                    break;
            }
        }

        #endregion

        #region Кнопка для удаления горячих клавиш

        private void clearHotKeyNumpad_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Stops any recording in progress, so a later key-up does not overwrite the value just
            // cleared.
            keyAdd = false;
            brush.BeginAnimation(SolidColorBrush.ColorProperty, null);

            MainWindow.settings.NumPadKey = Keys.None;
            // Keys.None has no mapping in ConvertNameKey, so the label reads "None".
            hotKeyNumPad.Text = ConvertNameKey(MainWindow.settings.NumPadKey.ToString());
        }

        #endregion

        #region Кнопка для добавления горячих клавиш

        private void editHotKeyNumpad_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Arms recording; the key itself is captured by the next key-up in
            // Window_PreviewKeyUp.
            NewHotKey(HotKeys.NumPad);
        }

        #endregion
    }
}
