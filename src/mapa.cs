using System;
using System.Windows.Forms;

namespace NetworkTest
{
    public class mapa : Form
    {
        public ConfigDocument documento = new ConfigDocument();

        public mapa()
        {
            Text = "NetworkTest";
            Size = new System.Drawing.Size(800, 600);
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem archivo = new ToolStripMenuItem("Archivo");
            archivo.DropDownItems.Add("Abrir...", Properties.Resources.OpenSelectedItemHS, abrir_Click);
            archivo.DropDownItems.Add("Guardar como...", null, guardarcomo_Click);
            menu.Items.Add(archivo);
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        public void abrir(string archivo)
        {
            documento.Load(archivo);
        }

        private void abrir_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialogo = new OpenFileDialog();
            if (dialogo.ShowDialog(this) == DialogResult.OK)
            { abrir(dialogo.FileName); }
        }

        private void guardarcomo_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialogo = new SaveFileDialog();
            if (dialogo.ShowDialog(this) == DialogResult.OK)
            { documento.guardarcomo(dialogo.FileName); }
        }
    }
}
