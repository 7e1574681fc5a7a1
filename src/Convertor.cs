/*
 * Converts objects to and from bytes with BinaryFormatter, and strings to and from their raw
 * two-byte char data with Buffer.BlockCopy rather than a text encoding. ToByteArray pairs with
 * ByteArrayToObject, and ConvertStringToByteArray pairs with ConvertByteArrayToString.
 */
using UnityEngine;
using System.IO;
using System;
using System.Runtime.Serialization.Formatters.Binary;

public static class Convertor
{
    public static byte[] ToByteArray(object source)
    {
        // A null source returns null instead of a serialized null.
        if (source == null)
        {
            return null;
        }

        BinaryFormatter BF = new BinaryFormatter();
        using (MemoryStream MS = new MemoryStream())
        {
            BF.Serialize(MS, source);
            return MS.ToArray();
        }
    }

    public static object ByteArrayToObject( byte[] bytes)
    {
        using (var memStream = new MemoryStream())
        {
            var binForm = new BinaryFormatter();
            memStream.Write(bytes, 0, bytes.Length);
            memStream.Seek(0, SeekOrigin.Begin);
            var obj = binForm.Deserialize(memStream);
            return obj;
        }
        
    }

    #region ConvertingStringToByteArray

    public static string ConvertByteArrayToString(byte[] data)
    {
        string charString = string.Empty;
        // Each char takes two bytes, so 6 bytes give a 3-char buffer, and BlockCopy fills it with
        // all 6 bytes.
        char[] charData = new char[data.Length / sizeof(char)];
        System.Buffer.BlockCopy(data, 0, charData, 0, data.Length);
        charString = new string(charData);

        return charString;
    }

    public static byte[] ConvertStringToByteArray(string textString)
    {
        // Copies each char's two in-memory bytes, so "ab" gives 4 bytes.
        byte[] bytes = new byte[textString.Length * sizeof(char)];
        System.Buffer.BlockCopy(textString.ToCharArray(), 0, bytes, 0, bytes.Length);
        return bytes;
    }
    #endregion
}
