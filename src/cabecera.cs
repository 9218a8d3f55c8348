/*
 * Saves and loads the program's settings as a binary file. ConfigDocument keeps the current file
 * name and a cabecera, whose fields (mail settings, an interval, a log file path and the maquina
 * list) are all that gets written. guardarcomo serializes only the cabecera and then records the
 * file name. Load first re-saves to the current file, then reads a cabecera through
 * CabeceraBinder, which permits only a fixed set of types. Errors on either path are shown in a
 * message box, not thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace NetworkTest
{
    [Serializable()]
    public class ConfigDocument
    {
        private const char separador = '|';
        /// <summary>
        /// Empty until a save or load succeeds; Load uses a non-empty value to decide whether to
        /// write the current settings before replacing them.
        /// </summary>
        public string FileName = "";
        public cabecera header = new cabecera();

        public void guardarcomo(string NewFileName)
        {
            try
            {
                // Deleting first and then opening with FileMode.Create replaces any earlier file
                // at that path.
                if (File.Exists(NewFileName))
                {
                    File.Delete(NewFileName);
                }
                FileStream fs = new FileStream(NewFileName, FileMode.Create, FileAccess.Write);
                // Construct a BinaryFormatter and use it 
                // to serialize the data to the stream.
                BinaryFormatter formatter = new BinaryFormatter();

                formatter.Serialize(fs, header);
                fs.Close();
                // Set only after serialization succeeds, so a failed save keeps the previous file
                // name.
                FileName = NewFileName;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "NetworkTest", MessageBoxButtons.OK);
            }
        }

        public void Load(string OpenFileName)
        {
            // Writes the settings now open back to their own file before the file being opened
            // overwrites them in memory.
            if (FileName != string.Empty)
            { guardarcomo(FileName); }
            try
            {
                //Open file for reading
                FileStream fsRead = new FileStream(OpenFileName,
                      FileMode.Open, FileAccess.Read);
                //Datatypes "object" is baseclass for .NET framework
                //You must specify awaited datatypes
                //explicitly to be able to do anything useful with it
                BinaryFormatter serializador =
                      new BinaryFormatter();
                serializador.Binder = new CabeceraBinder();

                try
                {
                    header = (cabecera)serializador.Deserialize(fsRead);
                    //Assign opened file name
                    FileName = OpenFileName;
                }
                finally
                {
                    //Close file
                    fsRead.Close();
                }
            }
            catch (Exception)
            { MessageBox.Show("Error al Abrir el archivo, archivo no compatible con la versión " +
                "o archivo en formato incorrecto", "NetworkTest",MessageBoxButtons.OK,MessageBoxIcon.Error);}
        }

        /// <summary>
        /// Type.GetType resolves the name and assembly pair; a type not found or not in
        /// TiposPermitidos throws SerializationException, which Load's outer catch turns into its
        /// error message, leaving header and FileName unchanged.
        /// </summary>
        private sealed class CabeceraBinder : SerializationBinder
        {
            private static readonly Type[] TiposPermitidos =
            {
                typeof(cabecera),
                typeof(maquina),
                typeof(maquina[]),
                typeof(Collection<maquina>),
                typeof(List<maquina>)
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                Type tipo = Type.GetType(typeName + ", " + assemblyName, false);
                if (tipo == null || Array.IndexOf(TiposPermitidos, tipo) < 0)
                {
                    throw new SerializationException("Tipo no permitido: " + typeName);
                }
                return tipo;
            }
        }
    }


    [Serializable()]
    public class cabecera
    {
        public string version = "NetworkTest v1.0";
        public string email = "usuario@correo.example";
        public string smtpserver = "127.0.0.1";
        public int smtpport = 25;
        public bool EnableSSL;
        public int intervalo = 15;
        public bool DefaultCredentials = true;
        public string SecurityProtocol = "";
        public string user = "";
        public string pass = "";
        public string logFile = "";
        /// <summary>
        /// Machines saved with the settings; the binder admits Collection&lt;maquina&gt; and
        /// maquina so this list can be read back.
        /// </summary>
        public Collection<maquina> maquinas = new Collection<maquina>();
    }
}
