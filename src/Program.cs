/*
 * Creates the mapa window, loads the file named by the first command-line argument when one is
 * given, then runs it.
 */
using System;
using System.Windows.Forms;

namespace NetworkTest
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            mapa ventana = new mapa();
            if (args.Length > 0)
            { ventana.abrir(args[0]); }
            Application.Run(ventana);
        }
    }
}
