/*
 * Shows every configured maquina as an icon label and checks them on a timer. The constructor
 * builds the menus, hooks the timer's Tick to revisar and starts it. actualizar sets the interval
 * and calls dibujar, which rebuilds every label from documento.header.maquinas and stores each
 * label's maquina in its Tag. revisar walks those labels and keeps the caidas list, so alertar
 * runs once per fall and runs again only after a check has cleared the machine.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Windows.Forms;

namespace NetworkTest
{
    public class mapa : Form
    {
        public ConfigDocument documento = new ConfigDocument();
        private Timer reloj = new Timer();
        private List<Label> etiquetas = new List<Label>();
        /// <summary>
        /// Machines already alerted as down. A machine leaves this list when a check no longer
        /// marks it down, so a later fall alerts again.
        /// </summary>
        private List<maquina> caidas = new List<maquina>();

        public mapa()
        {
            Text = "NetworkTest";
            Size = new Size(800, 600);
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem archivo = new ToolStripMenuItem("Archivo");
            archivo.DropDownItems.Add("Abrir...", Properties.Resources.OpenSelectedItemHS, abrir_Click);
            archivo.DropDownItems.Add("Guardar como...", null, guardarcomo_Click);
            archivo.DropDownItems.Add("Configuración...", null, delegate
            {
                if (editar(documento.header))
                { actualizar(); }
            });
            menu.Items.Add(archivo);
            ToolStripMenuItem maquinas = new ToolStripMenuItem("Máquinas");
            maquinas.DropDownItems.Add("Agregar...", null, delegate
            {
                maquina m = new maquina();
                if (editar(m))
                {
                    documento.header.maquinas.Add(m);
                    dibujar();
                }
            });
            menu.Items.Add(maquinas);
            Controls.Add(menu);
            MainMenuStrip = menu;
            reloj.Tick += delegate { revisar(); };
            actualizar();
            reloj.Start();
        }

        public void abrir(string archivo)
        {
            documento.Load(archivo);
            actualizar();
        }

        private void actualizar()
        {
            // intervalo is in seconds, so 30 gives 30000 ms. The Timer setter throws when the
            // result is below 1.
            reloj.Interval = documento.header.intervalo * 1000;
            dibujar();
        }

        private bool editar(object objeto)
        {
            // The dialog writes fields into objeto only when the user confirms with OK, so a true
            // result tells callers to redraw or store the object.
            using (propiedades dialogo = new propiedades(objeto))
            { return dialogo.ShowDialog(this) == DialogResult.OK; }
        }

        private void dibujar()
        {
            // Disposing the old labels also detaches them from Controls before the new ones are
            // built.
            foreach (Label etiqueta in etiquetas)
            { etiqueta.Dispose(); }
            etiquetas.Clear();
            foreach (maquina m in documento.header.maquinas)
            {
                Label etiqueta = new Label();
                etiqueta.Location = new Point(m.left, m.top);
                etiqueta.Size = new Size(100, 56);
                etiqueta.Text = m.nombre;
                etiqueta.Image = icono(m);
                etiqueta.ImageAlign = ContentAlignment.TopCenter;
                etiqueta.TextAlign = ContentAlignment.BottomCenter;
                // revisar reads the machine back from this Tag, so the label list is the set of
                // machines that get checked.
                etiqueta.Tag = m;
                etiqueta.ContextMenuStrip = new ContextMenuStrip();
                etiqueta.ContextMenuStrip.Items.Add("Propiedades...", null, delegate
                {
                    if (editar(m))
                    { dibujar(); }
                });
                etiqueta.ContextMenuStrip.Items.Add("Eliminar", Properties.Resources.delete, delegate
                {
                    documento.header.maquinas.Remove(m);
                    dibujar();
                });
                etiquetas.Add(etiqueta);
                Controls.Add(etiqueta);
            }
        }

        private static Bitmap icono(maquina m)
        {
            // tipo 1 to 3 select specific images. 0, negatives and any other value fall back to
            // Computer.
            switch (m.tipo)
            {
                case 1: return Properties.Resources.Laptop;
                case 2: return Properties.Resources.Network_Drive;
                case 3: return Properties.Resources.VPN;
                default: return Properties.Resources.Computer;
            }
        }

        public void revisar()
        {
            // Stopping the timer keeps Tick from re-entering revisar while a modal MessageBox in
            // alertar pumps messages. The next interval counts from the end of the check.
            reloj.Stop();
            foreach (Label etiqueta in etiquetas)
            {
                maquina m = (maquina)etiqueta.Tag;
                bool caida = false;
                try
                {
                    // A first success restores the type icon. If only SendPingRetardo succeeds,
                    // the label shows Likely_unavail and the machine is not counted as down. Both
                    // failing, or any exception, marks it down.
                    if (m.SendPing())
                    { etiqueta.Image = icono(m); }
                    else if (m.SendPingRetardo())
                    { etiqueta.Image = Properties.Resources.Likely_unavail; }
                    else
                    { caida = true; }
                }
                catch (Exception)
                { caida = true; }
                if (!caida)
                { caidas.Remove(m); }
                else
                {
                    etiqueta.Image = Properties.Resources.Warning;
                    // Example: a machine down on two checks in a row is added and alerted on the
                    // first check and skipped on the second.
                    if (!caidas.Contains(m))
                    {
                        caidas.Add(m);
                        alertar(m);
                    }
                }
            }
            reloj.Start();
        }

        /// <summary>
        /// Sound, mail and log run in turn. A failure in mail or log shows a message box, and the
        /// following step still runs.
        /// </summary>
        private void alertar(maquina m)
        {
            cabecera h = documento.header;
            if (m.alerta_sonido)
            { new sonido().Play(Path.Combine(Application.StartupPath, "alerta.wav")); }
            if (m.alerta_mail)
            {
                try
                {
                    // An empty value leaves the process-wide setting as it is. Otherwise the name
                    // must match a SecurityProtocolType member, and an unknown name throws into
                    // the catch below.
                    if (h.SecurityProtocol != string.Empty)
                    { ServicePointManager.SecurityProtocol = (SecurityProtocolType)Enum.Parse(typeof(SecurityProtocolType), h.SecurityProtocol); }
                    SmtpClient cliente = new SmtpClient(h.smtpserver, h.smtpport);
                    cliente.EnableSsl = h.EnableSSL;
                    if (!h.DefaultCredentials)
                    { cliente.Credentials = new NetworkCredential(h.user, h.pass); }
                    // The alert goes from and to header.email and carries the same GetMailBody
                    // text that is appended to the log.
                    cliente.Send(h.email, h.email, "NetworkTest", m.GetMailBody());
                }
                catch (Exception ex)
                { MessageBox.Show(ex.Message, "NetworkTest", MessageBoxButtons.OK); }
            }
            // An empty logFile disables logging. Otherwise each alert appends the body followed by
            // a newline.
            if (h.logFile != string.Empty)
            {
                try
                { File.AppendAllText(h.logFile, m.GetMailBody() + Environment.NewLine); }
                catch (Exception ex)
                { MessageBox.Show(ex.Message, "NetworkTest", MessageBoxButtons.OK); }
            }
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
