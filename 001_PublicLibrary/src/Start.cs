/*
 * Command-line entry point that only removes ImageGeter entries from the Internet Explorer context
 * menu.
 */
using System;

namespace IeMenuCleaner
{
    class Start
    {
        [STAThread]
        static void Main()
        {
            ImageGeter.IeMenu.FileCollection.ClearMenu();
        }
    }
}
