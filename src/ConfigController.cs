using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using System.Reflection;
using System.IO;

namespace LcomKConfig
{
    public class ConfigController
    {
        private string userKeyName = string.Empty;
        private string configFileName = string.Empty;
        private appConfig ConfigData;
        private bool AutoSave = true;

        public string UserKeyName
        {
            get { return userKeyName; }
            set { userKeyName = value; }
        }
        public string ConfigFileName
        {
            get { return configFileName; }
        }

        public ConfigController()
        {
            SetConfigFileName(System.IO.Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetEntryAssembly().CodeBase));
        }
        public ConfigController(bool AutoSave)
        {
            SetConfigFileName(System.IO.Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetEntryAssembly().CodeBase));
            this.AutoSave = AutoSave;
        }

        public ConfigController(string Prefix)
        {
            SetConfigFileName(Prefix);
        }
        public ConfigController(string Prefix, bool AutoSave)
        {
            SetConfigFileName(Prefix);
            this.AutoSave = AutoSave;
        }
        ~ConfigController()
        {
            if (AutoSave)
            {
                try
                {
                    ConfigSave();
                }
                catch
                {
                }
            }
        }

        private void SetConfigFileName(string Prefix)
        {
            try
            {
                TatsuzinClient.LoginInfo.TccapLifLoginInfo LoginInfo = new TatsuzinClient.LoginInfo.TccapLifLoginInfo("OfficeWorker");
                TatsuzinClient.LoginInfo.TccapLifLoginUser LoginUser = LoginInfo.GetUserInfo();
                userKeyName = LoginUser.UserKeyName;

                configFileName =
                    System.IO.Path.Combine(
                        System.IO.Path.Combine(
                            System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
                            @"CALTEVEX DATA\G2000Plus\Data\"),
                        userKeyName + "." + Prefix + ".CLU");
                ConfigAllLoad();
            }
            catch
            {
                configFileName = string.Empty;
                userKeyName = string.Empty;
            }
        }

        public void ConfigSave()
        {
            if (ConfigData != null && !string.IsNullOrEmpty(configFileName))
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(configFileName));
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(appConfig));
                System.IO.FileStream fs = new System.IO.FileStream(configFileName, System.IO.FileMode.Create);
                try
                {
                    serializer.Serialize(fs, ConfigData);
                }
                finally
                {
                    fs.Close();
                }
            }
        }

        private void ConfigAllLoad()
        {
            if (string.IsNullOrEmpty(configFileName))
            {
                return;
            }
            if (!System.IO.File.Exists(configFileName))
            {
                return;
            }
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(appConfig));
            System.IO.FileStream fs = new System.IO.FileStream(configFileName, System.IO.FileMode.Open);
            try
            {
                System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
                settings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                System.Xml.XmlReader reader = System.Xml.XmlReader.Create(fs, settings);
                ConfigData = (appConfig)serializer.Deserialize(reader);
                reader.Close();
            }
            finally
            {
                fs.Close();
            }

            if (ConfigData.userkeyname != userKeyName)
            {
                ConfigData.userkeyname = userKeyName;
                ConfigData.param = null;
            }
        }

        public string getValue(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return string.Empty;
            }
            if (ConfigData == null || ConfigData.param == null)
            {
                return string.Empty;
            }
            foreach (appConfigParam tmpparam in ConfigData.param)
            {
                if (id == tmpparam.id)
                {
                    return tmpparam.value;
                }
            }
            return string.Empty;
        }

        public void setValue(string id, string value)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            if (ConfigData == null)
            {
                ConfigData = new appConfig();
                ConfigData.userkeyname = userKeyName;
                ConfigData.param = new appConfigParam[1] { new appConfigParam() };
                ConfigData.param[0].id = id;
                ConfigData.param[0].value = value;
                return;
            }
            if (ConfigData.param == null)
            {
                ConfigData.param = new appConfigParam[1] { new appConfigParam() };
                ConfigData.param[0].id = id;
                ConfigData.param[0].value = value;
                return;
            }
            foreach (appConfigParam tmpparam in ConfigData.param)
            {
                if (id == tmpparam.id)
                {
                    tmpparam.value = value;
                    return;
                }
            }
            int addpos = ConfigData.param.Length;
            appConfigParam[] newparam = new appConfigParam[addpos + 1];
            ConfigData.param.CopyTo(newparam, 0);
            newparam[addpos] = new appConfigParam();
            newparam[addpos].id = id;
            newparam[addpos].value = value;
            ConfigData.param = newparam;
        }

        public void DeleteId(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            if (ConfigData == null || ConfigData.param == null)
            {
                return;
            }
            foreach (appConfigParam tmpparam in ConfigData.param)
            {
                if (id == tmpparam.id)
                {
                    int count = ConfigData.param.Length;
                    int num = 0;
                    appConfigParam[] newparam = new appConfigParam[count - 1];
                    for (int i = 0; i < count; i++)
                    {
                        if (id != ConfigData.param[i].id)
                        {
                            newparam[num++] = ConfigData.param[i];
                        }
                    }
                    ConfigData.param = newparam;
                    break;
                }
            }
        }
        public void DeleteAll()
        {
            if (ConfigData == null)
            {
                return;
            }
            ConfigData.param = null;
        }
        public int getIdCount()
        {
            if (ConfigData == null)
            {
                return 0;
            }
            if (ConfigData.param == null)
            {
                return 0;
            }
            return ConfigData.param.Length;
        }
        public string[] getIdList()
        {
            if (ConfigData == null)
            {
                return null;
            }
            if (ConfigData.param == null)
            {
                return null;
            }
            ArrayList idlist = new ArrayList();
            foreach (appConfigParam tmpparam in ConfigData.param)
            {
                idlist.Add(tmpparam.id);
            }
            return (string[])idlist.ToArray(typeof(string));
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class appConfig
    {

        private string userkeynameField;

        private appConfigParam[] paramField;

        public string userkeyname
        {
            get
            {
                return this.userkeynameField;
            }
            set
            {
                this.userkeynameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("param")]
        public appConfigParam[] param
        {
            get
            {
                return this.paramField;
            }
            set
            {
                this.paramField = value;
            }
        }
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class appConfigParam
    {

        private string idField;

        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }
}
