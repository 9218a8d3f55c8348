/*
 * Tests mapa.revisar and maquina's texts. atender acts as a minimal SMTP server on a background
 * thread and collects each message body in correos. The first test saves three machines, opens
 * them in a mapa, checks twice, and expects two log lines and two mails, the first for 127.0.0.2.
 * The second test points the log into a missing folder and counts the error notices. The last test
 * checks placeholder substitution and record shape.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NUnit.Framework;
using NetworkTest;

[TestFixture]
public class monitor
{
    private List<string> correos = new List<string>();

    /// <summary>
    /// Each session gets a 220 greeting and a 250 for every command until QUIT. After DATA, lines
    /// up to a lone dot form one mail, and the shared 250 below acknowledges it.
    /// </summary>
    private void atender(TcpListener servidor)
    {
        while (true)
        {
            using (TcpClient cliente = servidor.AcceptTcpClient())
            {
                StreamReader lector = new StreamReader(cliente.GetStream());
                StreamWriter escritor = new StreamWriter(cliente.GetStream());
                escritor.AutoFlush = true;
                escritor.Write("220 prueba\r\n");
                string linea;
                while ((linea = lector.ReadLine()) != null && !linea.StartsWith("QUIT"))
                {
                    if (linea.StartsWith("DATA"))
                    {
                        escritor.Write("354 datos\r\n");
                        string correo = "";
                        while ((linea = lector.ReadLine()) != ".")
                        { correo += linea + "\n"; }
                        // The listener thread and the test thread both use correos.
                        lock (correos)
                        { correos.Add(correo); }
                    }
                    escritor.Write("250 ok\r\n");
                }
                escritor.Write("221 adios\r\n");
            }
        }
    }

    [Test]
    public void alerta_una_vez_por_cada_maquina_caida()
    {
        // Port 0 lets the system pick a free port, which is read back for smtpport.
        TcpListener servidor = new TcpListener(IPAddress.Loopback, 0);
        servidor.Start();
        Thread hilo = new Thread(delegate () { atender(servidor); });
        // A background thread keeps the endless accept loop from holding the process open.
        hilo.IsBackground = true;
        hilo.Start();

        string carpeta = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(carpeta);
        ConfigDocument documento = new ConfigDocument();
        documento.header.smtpserver = "127.0.0.1";
        documento.header.smtpport = ((IPEndPoint)servidor.LocalEndpoint).Port;
        documento.header.logFile = Path.Combine(carpeta, "alertas.log");
        // maquina.invalid uses the reserved .invalid domain, so its name cannot resolve.
        foreach (string ip in new string[] { "127.0.0.1", "127.0.0.2", "maquina.invalid" })
        {
            maquina m = new maquina(ip, ip);
            m.alerta_mail = true;
            m.timeout = 100;
            // <<IP>> is replaced with the address, which lets the log lines be matched to
            // machines.
            m.contenido_mail = "Sin enlace con <<IP>>";
            documento.header.maquinas.Add(m);
        }
        documento.guardarcomo(Path.Combine(carpeta, "red.ntc"));

        mapa ventana = new mapa();
        ventana.abrir(Path.Combine(carpeta, "red.ntc"));
        ventana.revisar();
        // The second check must not alert again, since both fallen machines stay in caidas. This
        // is why the log holds two lines, not four.
        ventana.revisar();

        string[] log = File.ReadAllLines(documento.header.logFile);
        Assert.AreEqual(2, log.Length);
        StringAssert.Contains("127.0.0.2", log[0]);
        StringAssert.Contains("maquina.invalid", log[1]);
        // The server stores each body before sending the 250 that Send waits for, so both mails
        // are listed when revisar returns.
        Assert.AreEqual(2, correos.Count);
        StringAssert.Contains("127.0.0.2", correos[0]);
    }

    [Test]
    public void un_log_que_no_se_puede_escribir_no_detiene_el_monitor()
    {
        ConfigDocument documento = new ConfigDocument();
        // The random folder is never created, so AppendAllText fails and alertar shows an error
        // box.
        documento.header.logFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "alertas.log");
        maquina m = new maquina("127.0.0.2", "caida");
        m.timeout = 100;
        documento.header.maquinas.Add(m);
        string archivo = Path.GetTempFileName();
        documento.guardarcomo(archivo);

        mapa ventana = new mapa();
        ventana.abrir(archivo);
        int avisos = 0;
        System.Windows.Forms.Timer cerrar = new System.Windows.Forms.Timer();
        // revisar blocks while that box is open. Ticks of this WinForms timer close the first
        // modal form found and count it.
        cerrar.Tick += delegate
        {
            foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
            {
                if (f.Modal)
                {
                    avisos++;
                    f.Close();
                    return;
                }
            }
        };
        cerrar.Start();
        ventana.revisar();
        cerrar.Stop();
        Assert.AreEqual(1, avisos);
    }

    [Test]
    public void textos_de_la_maquina()
    {
        maquina m = new maquina("127.0.0.1", "servidor");
        m.contenido_mail = "Sin enlace con <<IP>>\r\nel <<FECHA>>";
        string cuerpo = m.GetMailBody();
        StringAssert.StartsWith("Sin enlace con 127.0.0.1\r\nel ", cuerpo);
        // The rest must parse as a date within a minute of now, which shows that <<FECHA>> becomes
        // the current time.
        DateTime fecha = DateTime.Parse(cuerpo.Substring("Sin enlace con 127.0.0.1\r\nel ".Length));
        Assert.Less(Math.Abs((DateTime.Now - fecha).TotalMinutes), 1);

        string registro = m.GetRecord();
        // A record has 9 '|'-separated fields with the IP first and no line breaks, even though
        // contenido_mail holds \r\n.
        Assert.AreEqual(9, registro.Split('|').Length);
        Assert.AreEqual("127.0.0.1", registro.Split('|')[0]);
        StringAssert.DoesNotContain("\n", registro);
        StringAssert.DoesNotContain("\r", registro);
    }
}
