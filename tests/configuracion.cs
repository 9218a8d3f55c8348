/*
 * Saves a document with an email and two machines to two temp files. It then checks that Load
 * restores the email, the machine count and each machine's GetRecord string.
 */
using System.IO;
using NUnit.Framework;
using NetworkTest;

[TestFixture]
public class configuracion
{
    [Test]
    public void guardar_y_abrir_devuelve_la_configuracion_entera()
    {
        // Both files are saved from the same unchanged document.
        string primero = Path.GetTempFileName(), segundo = Path.GetTempFileName();
        ConfigDocument documento = new ConfigDocument();
        documento.header.email = "alertas@red.example";
        documento.header.maquinas.Add(new maquina("127.0.0.1", "servidor"));
        documento.header.maquinas.Add(new maquina("127.0.0.2", "impresora"));
        documento.header.maquinas[1].tipo = 2;
        documento.guardarcomo(primero);
        documento.guardarcomo(segundo);

        ConfigDocument abierto = new ConfigDocument();
        abierto.Load(primero);
        Assert.AreEqual("alertas@red.example", abierto.header.email);
        Assert.AreEqual(2, abierto.header.maquinas.Count);
        for (int i = 0; i < 2; i++)
        { Assert.AreEqual(documento.header.maquinas[i].GetRecord(), abierto.header.maquinas[i].GetRecord()); }

        abierto.header.maquinas[0].nombre = "cambiado";
        // Loading segundo discards the unsaved rename of the first machine.
        abierto.Load(segundo);
        Assert.AreEqual("servidor", abierto.header.maquinas[0].nombre);
        abierto.Load(primero);
        Assert.AreEqual("cambiado", abierto.header.maquinas[0].nombre);
    }
}
