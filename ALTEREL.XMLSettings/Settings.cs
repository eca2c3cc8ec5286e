using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace ALTEREL.XMLSettings
{
    /// <summary>
    /// lightweight XML settings
    /// </summary>
    public class Settings
    {
        ///
        //   properties
        //
        private string _filepath;
        private string _filename;

        protected string filepath {
            get {
                return _filepath;
            }
            set {
                _filepath = value;
            }
        }
        protected string filename {
            get {
                return _filename;
            }
            set {
                _filename = value;
            }
        }
    
    
        ///
        //   internal procedure
        //
        protected XmlDocument xmlDoc = new XmlDocument();

        public Settings(string filepath, string filename)
        {
            this.filepath = filepath;
            this.filename = filename;
            
            // The folder and file must exist before the load below.
            this.FileCheck(this.filepath, this.filename);
            if (System.IO.File.Exists(filepath + "\\" + filename)) {
                xmlDoc.Load(filepath + "\\" + filename);
            }
        }

        public void DeleteNode(string XMLSettingNode)
        {
            try {

                // Like ClearNode, a path that matches no node fails quietly; the removal stays in
                // memory until WriteToFile is called.
                XmlNode objNode = xmlDoc.SelectSingleNode(XMLSettingNode);
                objNode.ParentNode.RemoveChild(objNode);

            } catch {
            }
        }

        public Boolean ClearNode(string XMLSettingNode)
        {
            try {

                // A path that matches no node makes InnerText throw on null, which is reported as
                // false.
                XmlNode objNode = xmlDoc.SelectSingleNode(XMLSettingNode);
                objNode.InnerText = "";

            } catch {
                return false;
            }

            return true;
        }


        public string LoadNode(string XMLSettingNode) {
            
            try {

                // SelectSingleNode returns null when the XPath matches nothing, so InnerText
                // throws and the catch returns an empty string; a missing node and an empty value
                // look the same to callers.
                XmlNode objNode = xmlDoc.SelectSingleNode(XMLSettingNode);
                return objNode.InnerText;
  
            } catch {
                return "";   
            }
        }


        public Boolean SetNode(string XMLSettingNode, string Value) {
            
            try
            {

                // Only the first matching node is changed, and only in memory until WriteToFile is
                // called.
                XmlNode objNode = xmlDoc.SelectSingleNode(XMLSettingNode);
                objNode.InnerText = Value;

            } catch {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Sets a node to a password, encrypted with this machine's data protection key so that
        /// the file holds no plain text and every account on the machine (the service's too) can
        /// read it back with LoadProtectedNode.
        /// </summary>
        public Boolean SetProtectedNode(string XMLSettingNode, string Value) {

            try
            {
                return SetNode(XMLSettingNode, Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(Value), null, DataProtectionScope.LocalMachine)));
            } catch {
                return false;
            }
        }


        /// <summary>
        /// Reads a node written by SetProtectedNode. A value that was not encrypted, as in a file
        /// written by hand, is returned as it stands.
        /// </summary>
        public string LoadProtectedNode(string XMLSettingNode) {

            string value = LoadNode(XMLSettingNode);
            try
            {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(value), null, DataProtectionScope.LocalMachine));
            } catch {
                return value;
            }
        }


        public Boolean WriteToFile() {

            try
            {
                
                // Save overwrites the existing file with the current in-memory document.
                xmlDoc.Save(filepath + "\\" + filename);
                return true;

            } catch {
                return false;
            }
        }


        public Boolean LoadFile()
        {
            try
            {

                // Reloading replaces the whole in-memory document, so any SetNode or ClearNode
                // changes not yet saved are lost.
                xmlDoc.Load(filepath + "\\" + filename);
                return true;

            }
            catch
            {
                return false;
            }
        }

        ///
        //   internal file build
        //
        private void FileCheck(string folderpath, string filename)
        {

            // CreateDirectory also creates any missing parent folders.
            if (!System.IO.Directory.Exists(folderpath + "\\"))
                System.IO.Directory.CreateDirectory(folderpath);

            // An existing file is never overwritten; only a missing one gets the XML declaration
            // and an empty root element, so that it loads.
            if (!System.IO.File.Exists(folderpath + "\\" + filename))
            {
                System.IO.StreamWriter objOutput = new System.IO.StreamWriter(folderpath + "\\" + filename, false);
                try
                {
                    objOutput.Write("<?xml version=\"1.0\" encoding=\"utf-8\" ?><settings />");
                }
                finally
                {
                    objOutput.Close();
                }
            }
        }
    }

}
