using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using LitJson;

//! XML 파일의 입출력 System
public class XML_IO : MonoBehaviour {

    /// <summary>
    /// Shared by every method in this class and never cleared here. Messages are overwritten or
    /// appended; a deserialization fails only on a message that it added itself.
    /// </summary>
    private static string m_ErrorMessage = string.Empty;
    /// <summary>
    /// XML 파일 로딩 함수. 한 라인 통채로 Text로 읽는다.
    /// </summary>
    /// <param name="filePath">File path.</param>
	public static string LoadXmlFile(string filePath)
    {
        // A missing file gives an empty string and sets the error message.
        if (!File.Exists(filePath))
        {
            m_ErrorMessage = string.Format("File : ({0}) does not exists ", filePath);
            return string.Empty;
        }
        using (StreamReader reader = new StreamReader(filePath, System.Text.Encoding.UTF8))
        {
            try
            {
                return reader.ReadToEnd();
            }
            catch (System.Exception e)
            {
                Debug.LogWarning(e.ToString());
                m_ErrorMessage = e.ToString();
            }
            finally
            {
                reader.Close();
            }
        }
        return string.Empty;
    }
   
    /// <summary>
    /// 에디터에서 Resource 에 있는 텍스트 파일을 읽기 위한 xml 함수
    /// </summary>
    /// <returns>The xml from resource.</returns>
    /// <param name="resourcePath">Resource path.</param>
    /// <param name="txtName">Text name.</param>
    public static string LoadXmlFromResource(string resourcePath,string txtName)
    {
        // Joined without a separator, so resourcePath must end with "/". The name is given without
        // file extension, as Resources.Load expects.
        TextAsset txt = Resources.Load(resourcePath+txtName,typeof(TextAsset)) as TextAsset;
        if (txt == null)
        {
            m_ErrorMessage = string.Format("Resource({0}) does not exists", txtName);
            return string.Empty;
        }
        
        return txt.text;
    }

    public static void SerializeObject(string path, object obj, Type type)
    {
        using (TextWriter writer = new StreamWriter(path, false, System.Text.Encoding.UTF8))
        {
            try
            {
                XmlSerializerNamespaces nameSpace = new XmlSerializerNamespaces();
                // An empty prefix mapped to an empty namespace stops the serializer writing
                // xmlns:xsi and xmlns:xsd on the root element.
                nameSpace.Add("", "");
                XmlSerializer serializer = new XmlSerializer(type);
                serializer.Serialize(writer, obj, nameSpace);
            }
            catch (System.Exception e)
            {
                // The writer has already created the file, so the empty or partial file is removed
                // and the error goes on to the caller.
                Debug.LogWarning(e.ToString());
                writer.Close();
                File.Delete(path);
                throw;
            }
            finally
            {
                writer.Close();
            }
        }
    }

    public static object DeserializeObjectFromString(string source,string text, Type _type)
    {
        object obj = null;
        int errorLength = m_ErrorMessage.Length;
        StringReader reader = null;
        XmlTextReader textReader = null;
        try
        {
            reader = new StringReader(text);
            textReader = new XmlTextReader(reader);
            // With no resolver, DTDs and external entities named in the text are not fetched.
            textReader.XmlResolver = null;
            XmlSerializer serializer = new XmlSerializer(_type);
            obj = serializer.Deserialize(textReader);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
            m_ErrorMessage += e.ToString();
        }
        finally
        {
            if (textReader != null)
                textReader.Close();
            textReader = null;
            if (reader != null)
                reader.Close();
            reader = null;
        }
        // Null is returned when this call added to the message; a message left by an earlier call
        // does not count. The source name is appended for context.
        if (m_ErrorMessage.Length == errorLength)
            return obj;
        else
        {
            m_ErrorMessage += "::"+source;
            return null;
        }
    }
    public static string GetDocumentsFilePath(string fileName)
    {
        if (Application.isEditor)
        {
            string extra = "Assets";
            string basePath = Application.dataPath.Substring(0, Application.dataPath.Length-extra.Length);
            return Path.Combine(basePath, fileName);
        }
        else if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }
        else
        {
            return Path.Combine(Application.dataPath, fileName);
        }
    }
    public static string GetErrorMessage()
    {
        return m_ErrorMessage;
    }
}
