/*
 * Fills a propiedades dialog for a new maquina through controls found by field name, clicks
 * Aceptar, and checks that string, bool and int fields were converted and written.
 */
using System.Windows.Forms;
using NUnit.Framework;
using NetworkTest;

[TestFixture]
public class edicion
{
    [Test]
    public void aceptar_escribe_los_valores_en_la_maquina()
    {
        maquina m = new maquina();
        propiedades dialogo = new propiedades(m);
        // Showing the form makes the button selectable, which PerformClick needs before it raises
        // Click.
        dialogo.Show();
        dialogo.Controls["IpAddress"].Text = "127.0.0.1";
        ((CheckBox)dialogo.Controls["alerta_mail"]).Checked = true;
        dialogo.Controls["timeout"].Text = "500";
        ((Button)dialogo.AcceptButton).PerformClick();
        Assert.AreEqual("127.0.0.1", m.IpAddress);
        Assert.IsTrue(m.alerta_mail);
        Assert.AreEqual(500, m.timeout);
    }
}
