using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using winforms = System.Windows.Forms;
using drawing = System.Drawing;   // чтобы не конфликтовало с System.Windows.Controls.ContextMenu, Forms, Image
using System.Threading;

namespace Virtual_NumPad
{
    using Application = System.Windows.Application;

    /// <summary>
    /// Логика взаимодействия для App.xaml
    /// </summary>
    public partial class App : Application
    {
        //The button that that will be shown in the systray.
        public static winforms.NotifyIcon _notifyIcon;

        /// <summary>
        /// Filled in OnStartup from the application resources; stays null before that.
        /// </summary>
        public static ContextMenu menu = null;


        // чтобы при автозапуске с системой приложение не запускалось в несколько копии
        private static Mutex _syncObject;
        /// <summary>
        /// Fixed name so every copy of the app, in any session of this user, opens the same mutex.
        /// </summary>
        private const string _syncObjectName = "{7C0AB238-495F-4FA2-93CF-A248C4C859C7}";

        public static drawing.Icon iconDefault = new drawing.Icon(Application.GetResourceStream(new Uri("icon.ico", UriKind.Relative)).Stream);

        protected override void OnStartup(StartupEventArgs e)
        {
            // перехватчик ошибок
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(MyHandler);
            // Runs before any tray icon is made, so a second copy exits without showing a
            // duplicate icon.
            CheckLaunchApp();


            //init the notifyicon
            _notifyIcon = new winforms.NotifyIcon();
  
            //show the icon
            _notifyIcon.Icon = iconDefault;
            _notifyIcon.Visible = true;
            _notifyIcon.Text       = "Virtual NumPad";
            
            //attach an event handler to the notify icon's MouseClick event.
            _notifyIcon.MouseClick += new winforms.MouseEventHandler(_notifyIcon_MouseClick);

            //the context menu to the notifyicon
            _notifyIcon.ContextMenuStrip = new winforms.ContextMenuStrip();

            // Загрузка нужного меню
            menu = Application.Current.Resources["NotifierContextMenu"] as ContextMenu;

            // The menu opens at the mouse, and the offsets set on right-click are relative to that
            // point.
            menu.Placement = PlacementMode.MousePoint;
            
            base.OnStartup(e);
            
        }


        protected override void OnExit(ExitEventArgs e)
        {
            // Если выходим из приложения то отключаем слежку за горячами клавишами
            Virtual_NumPad.MainWindow.KeyboardHook.Stop();
            
            //Dispose the taskbar icon object
            _notifyIcon.Dispose();

            base.OnExit(e);
        }


        // Перехват ошибы
        static void MyHandler(object sender, UnhandledExceptionEventArgs args)
        {
            // Any unhandled exception ends the process at once with code 0, so OnExit does not run
            // and the tray icon is not disposed.
            Environment.Exit(0);
        }

        // чтобы при автозапуске с системой приложение не запускалось в несколько копии
        void CheckLaunchApp()
        {
            bool createdNew;
            // Held for the life of the process through the static field; if another copy already
            // owns it, this one exits.
            _syncObject = new Mutex(true, _syncObjectName, out createdNew);
            if (!createdNew)
                Environment.Exit(0);
        }

        //Returns the position of the taskbar
        enum TaskBarLocation
        {
            TOP,
            BOTTOM,
            LEFT,
            RIGHT
        }

        TaskBarLocation GetTaskBarLocation()
        {
            // Taken as the default when the working area equals the full screen, e.g. with the
            // taskbar hidden.
            TaskBarLocation taskbarloc = TaskBarLocation.BOTTOM;
            //Comparing primary screens workspace height to its bounds height to determine
            //where the taskbar is located
            if (winforms.Screen.PrimaryScreen.WorkingArea.Width == winforms.Screen.PrimaryScreen.Bounds.Width) //horizontalTaskBar
            {
                // When the widths match the taskbar is horizontal; a working area starting below 0
                // pixels means it is on top.
                if (winforms.Screen.PrimaryScreen.WorkingArea.Top > 0)
                    taskbarloc = TaskBarLocation.TOP;
            }
            else //verticalTaskBar
            {
                // With the widths different the taskbar is vertical; a working area starting right
                // of 0 means it is on the left.
                if (winforms.Screen.PrimaryScreen.WorkingArea.Left > 0)
                    taskbarloc = TaskBarLocation.LEFT;
                else
                    taskbarloc = TaskBarLocation.RIGHT;
            }
            return taskbarloc;
        }


        void _notifyIcon_MouseClick(object sender, winforms.MouseEventArgs e)
        {
            //if the event is a left click, execute a method
            if (e.Button == winforms.MouseButtons.Left)
            {
                MainWindow.Show();
                MainWindow.WindowState = WindowState.Normal;
            }

            // если нажата кнопка мыши
            if (e.Button == winforms.MouseButtons.Right)
            {
                // Reset on every click so offsets from a previous opening do not pile up.
                menu.VerticalOffset = 0;
                menu.HorizontalOffset = 0;

                TaskBarLocation taskbarloc = GetTaskBarLocation();
                switch (taskbarloc)
                {
                    case TaskBarLocation.TOP:
                        menu.HorizontalOffset = -50;
                        break;
                    case TaskBarLocation.BOTTOM:
                        // определение высоты от нижнего края окна до нижней границы рабочего стола
                        int cursorY = winforms.Cursor.Position.Y;
                        // определение высоты от верхнего края экрана до верхней границы рабочего стола
                        int Dif1 = winforms.Screen.PrimaryScreen.Bounds.Height - winforms.Screen.PrimaryScreen.WorkingArea.Height;
                        // определение высоты от нижнего края экрана до нижнего края окна
                        int Dif2 = winforms.Screen.PrimaryScreen.Bounds.Height - cursorY;
                        // Dif1 is the taskbar height, Dif2 the cursor's distance from the screen
                        // bottom; e.g. 1080 screen, 1040 work area, cursor at y 1060: Dif1 40,
                        // Dif2 20, offset -16, lifting the menu so it clears the taskbar.
                        menu.VerticalOffset = -1 * (Dif1-Dif2) + 4;
                        menu.HorizontalOffset = -50;
                        break;
                    case TaskBarLocation.LEFT:
                        break;
                    case TaskBarLocation.RIGHT:
                        break;
                }


                menu.IsOpen = true;
                
            }

        }

        // Пункт меню "Настройки": открывает окно настроек, если оно ещё не открыто
        void menuSettings_Click(object sender, RoutedEventArgs e)
        {
            if (!Virtual_NumPad.MainWindow._openSetingsWin)
                new SettingsWin().Show();
        }

        // Пункт меню "Выход": OnExit отключит хук и уберёт значок из трея
        void menuExit_Click(object sender, RoutedEventArgs e)
        {
            Shutdown();
        }

    }
}
