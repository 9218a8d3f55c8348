/*
 * Builds an edit dialog by reflection from an object's public fields, one row per field except
 * Collection<maquina> fields. Booleans get a CheckBox and other types get a TextBox holding the
 * current value as text. Each control is named after its field and tagged with its FieldInfo.
 * Aceptar converts every input before writing any, so a bad value leaves the object untouched,
 * while Cancel writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace NetworkTest
{
    public class propiedades : Form
    {
        private object objeto;
        private List<Control> cajas = new List<Control>();

        public propiedades(object objeto)
        {
            this.objeto = objeto;
            Text = "Propiedades";
            int y = 10;
            foreach (FieldInfo campo in objeto.GetType().GetFields())
            {
                // Machine lists are skipped, so editing the header never shows its maquinas.
                if (campo.FieldType == typeof(Collection<maquina>))
                { continue; }
                Label etiqueta = new Label();
                etiqueta.Text = campo.Name;
                etiqueta.Location = new Point(10, y + 3);
                etiqueta.AutoSize = true;
                Controls.Add(etiqueta);
                Control caja;
                if (campo.FieldType == typeof(bool))
                {
                    CheckBox marca = new CheckBox();
                    marca.Checked = (bool)campo.GetValue(objeto);
                    caja = marca;
                }
                else
                {
                    TextBox texto = new TextBox();
                    texto.Text = Convert.ToString(campo.GetValue(objeto));
                    // contenido_mail may span several lines. AcceptsReturn lets Enter insert a
                    // newline instead of firing the Aceptar AcceptButton.
                    if (campo.Name == "contenido_mail")
                    {
                        texto.Multiline = true;
                        texto.AcceptsReturn = true;
                        texto.Height = 60;
                    }
                    caja = texto;
                }
                // The name lets callers find the control as Controls[fieldName]. The Tag is the
                // FieldInfo that aceptar_Click writes through.
                caja.Name = campo.Name;
                caja.Tag = campo;
                caja.Location = new Point(150, y);
                caja.Width = 260;
                Controls.Add(caja);
                cajas.Add(caja);
                // Each row moves down by its control's height plus 6, so the 60-pixel mail box
                // advances 66.
                y += caja.Height + 6;
            }
            Button aceptar = new Button();
            aceptar.Text = "Aceptar";
            aceptar.Location = new Point(250, y + 10);
            aceptar.Click += aceptar_Click;
            Button cancelar = new Button();
            cancelar.Text = "Cancelar";
            cancelar.Location = new Point(335, y + 10);
            // Cancel closes the dialog through its DialogResult alone. Aceptar closes the dialog
            // only when aceptar_Click sets DialogResult after validating.
            cancelar.DialogResult = DialogResult.Cancel;
            Controls.Add(aceptar);
            Controls.Add(cancelar);
            AcceptButton = aceptar;
            CancelButton = cancelar;
            ClientSize = new Size(425, y + 45);
        }

        private void aceptar_Click(object sender, EventArgs e)
        {
            object[] valores = new object[cajas.Count];
            for (int i = 0; i < cajas.Count; i++)
            {
                FieldInfo campo = (FieldInfo)cajas[i].Tag;
                CheckBox marca = cajas[i] as CheckBox;
                try
                {
                    // Convert.ChangeType parses the text to the field's type, e.g. "500" to int
                    // 500. Empty or non-numeric text for a number throws.
                    valores[i] = marca != null ? marca.Checked : Convert.ChangeType(cajas[i].Text, campo.FieldType);
                }
                catch (Exception)
                {
                    MessageBox.Show("Valor incorrecto en " + campo.Name, "NetworkTest", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // DialogResult stays unset, so the dialog remains open for correction.
                    return;
                }
            }
            for (int i = 0; i < cajas.Count; i++)
            { ((FieldInfo)cajas[i].Tag).SetValue(objeto, valores[i]); }
            DialogResult = DialogResult.OK;
        }
    }
}
