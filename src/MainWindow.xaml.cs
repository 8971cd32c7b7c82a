using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using winforms = System.Windows.Forms;

namespace Virtual_NumPad
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml - экранная цифровая клавиатура
    /// </summary>
    public partial class MainWindow : Window
    {
        public static MainWindow mainWin;
        public static bool _openSetingsWin; // Открыто ли окно настроек
        public static Settings settings = Settings.Load(Settings.FilePath);

        [DllImport("user32.dll")]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        [DllImport("user32.dll")]
        static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        const int GWL_EXSTYLE = -20, WS_EX_NOACTIVATE = 0x08000000;
        const uint KEYEVENTF_EXTENDEDKEY = 0x1, KEYEVENTF_KEYUP = 0x2;

        public MainWindow()
        {
            InitializeComponent();
            mainWin = this;
            DataContext = settings;

            // Слежка за горячими клавишами включается вместе с программой
            if (settings.EnableHotKeys)
                KeyboardHook.Start();
        }

        public static void SaveSettings()
        {
            settings.Save(Settings.FilePath);
        }

        // Окно не забирает фокус у программы, в которой печатают
        void Window_SourceInitialized(object sender, EventArgs e)
        {
            IntPtr hWnd = new WindowInteropHelper(this).Handle;
            SetWindowLong(hWnd, GWL_EXSTYLE, GetWindowLong(hWnd, GWL_EXSTYLE) | WS_EX_NOACTIVATE);
        }

        // Нажатие и отпускание клавиши в активной программе
        void Key_Click(object sender, RoutedEventArgs e)
        {
            winforms.Keys key = (winforms.Keys)Enum.Parse(typeof(winforms.Keys), (string)((Button)e.Source).Tag);
            // Enter цифрового блока отличается от основного флагом extended
            uint flags = key == winforms.Keys.Enter ? KEYEVENTF_EXTENDEDKEY : 0;
            keybd_event((byte)key, 0, flags, UIntPtr.Zero);
            keybd_event((byte)key, 0, flags | KEYEVENTF_KEYUP, UIntPtr.Zero);
        }

        void Hide_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        // Окно без рамки перетаскивается мышью
        void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        // Под мышью клавиатура непрозрачна, без мыши - прозрачность из настроек
        void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            BeginAnimation(OpacityProperty, new DoubleAnimation(1, TimeSpan.FromSeconds(0.3)));
        }

        void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            BeginAnimation(OpacityProperty, new DoubleAnimation(settings.Transparent, TimeSpan.FromSeconds(0.3)));
        }

        /// <summary>
        /// Глобальный перехват клавиатуры (WH_KEYBOARD_LL) для горячей клавиши
        /// </summary>
        public static class KeyboardHook
        {
            delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

            [DllImport("user32.dll")]
            static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);
            [DllImport("user32.dll")]
            static extern bool UnhookWindowsHookEx(IntPtr hhk);
            [DllImport("user32.dll")]
            static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);
            [DllImport("kernel32.dll")]
            static extern IntPtr GetModuleHandle(string lpModuleName);

            const int WH_KEYBOARD_LL = 13, WM_KEYDOWN = 0x0100, WM_SYSKEYDOWN = 0x0104;

            static HookProc proc = HookCallback; // держим ссылку, чтобы делегат не собрал GC
            static IntPtr hookId = IntPtr.Zero;

            public static void Start()
            {
                hookId = SetWindowsHookEx(WH_KEYBOARD_LL, proc, GetModuleHandle(null), 0);
            }

            // Вызывается и до Start, тогда ничего не делает
            public static void Stop()
            {
                if (hookId == IntPtr.Zero) return;
                UnhookWindowsHookEx(hookId);
                hookId = IntPtr.Zero;
            }

            static IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
            {
                int msg = (int)wParam;
                if (nCode >= 0 && (msg == WM_KEYDOWN || msg == WM_SYSKEYDOWN))
                {
                    // первое поле KBDLLHOOKSTRUCT - виртуальный код клавиши
                    winforms.Keys key = (winforms.Keys)Marshal.ReadInt32(lParam);

                    // При записи хоткея запоминаем левый / правый Shift, Ctrl, Alt
                    if (SettingsWin.keyAdd && key >= winforms.Keys.LShiftKey && key <= winforms.Keys.RMenu)
                        SettingsWin.SpecialKey = key;
                    // Горячая клавиша показывает / скрывает клавиатуру
                    else if (key == settings.NumPadKey)
                    {
                        if (mainWin.IsVisible) mainWin.Hide();
                        else mainWin.Show();
                    }
                }
                // Нажатие всегда уходит дальше
                return CallNextHookEx(hookId, nCode, wParam, lParam);
            }
        }
    }
}
