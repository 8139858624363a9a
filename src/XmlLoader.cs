/*
 * Static helpers that read an object of type T with XmlSerializer from a file or a memory stream,
 * and write an object to a file as indented XML. Each helper catches every exception and logs it
 * with Debug.LogError. A failed load returns null and a failed write returns without a result, so
 * callers learn of failure only through a null result or the log.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class XmlLoader
{
    /// <summary>
    /// Opens the file read-only; a missing file throws inside the try and comes back as null, and
    /// "as T" also yields null when the deserialized object is not a T.
    /// </summary>
    public static T LoadXml<T>( string fileName ) where T : class
    {
        try
        {
            using ( FileStream file = new FileStream( fileName, FileMode.Open, FileAccess.Read ) )
            {
                XmlSerializer serializer = new XmlSerializer( typeof( T ) );
                T retValue = serializer.Deserialize( file ) as T;

                file.Close();
                return retValue;
            }
        }
        catch ( Exception ex )
        {
            Debug.LogError( "Xml Load Fail : " + fileName + " - " + ex.Message );
            return null;
        }
    }

    /// <summary>
    /// Deserializes from the stream's current position, so the caller must rewind it first; the
    /// stream is not disposed here and stays with the caller.
    /// </summary>
    public static T LoadXml<T>( MemoryStream memoryStream ) where T : class
    {        
        try
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            T retValue = serializer.Deserialize(memoryStream) as T;

            return retValue;
        }
        catch ( Exception ex )
        {            
            Debug.LogError( "Xml Load Fail :  " + ex.Message );
            return null;
        }
    }


    /// <summary>
    /// FileMode.Create replaces any existing file; the serializer is built for T, so data must be a
    /// T or a type derived from it.
    /// </summary>
    public static void WriteXml<T>( string fileName, object data ) where T : class
    {
        try
        {
            using ( FileStream fs = new FileStream( fileName, FileMode.Create ) )
            {
                XmlWriterSettings xmlSetting = new XmlWriterSettings();

                xmlSetting.Indent = true;
                // Indented output that puts each attribute on its own line.
                xmlSetting.NewLineOnAttributes = true;

                XmlWriter writer = XmlWriter.Create( fs, xmlSetting );

                XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                // A single empty prefix mapped to an empty namespace stops the serializer from
                // adding its default xsi and xsd namespace declarations.
                namespaces.Add( string.Empty, string.Empty );

                XmlSerializer serializer = new XmlSerializer( typeof( T ) );
                serializer.Serialize( writer, data, namespaces );

                fs.Close();
            }
        }
        catch ( Exception ex )
        {
            Debug.LogError( "Xml Write Fail : " + fileName + " - " + ex.Message );
        }
    }
}
