/*
 * Holds two private helpers that turn a string into a UTF-8 byte array and back, decoding the
 * whole array with UTF8Encoding.
 */
using System;
using System.Text;
using System.Xml.Schema;
using System.Xml.Serialization;


public static class Serializer
{
	private static string UTF8ByteArrayToString(byte[] characters)
	{
		System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
		string constructedString = encoding.GetString(characters, 0, characters.Length);
		
		return constructedString;
	}
	
	private static byte[] StringToUTF8ByteArray(string pXmlString)
	{
		UTF8Encoding encoding = new UTF8Encoding();
		Byte[] byteArray = encoding.GetBytes(pXmlString);
		
		return byteArray;
	}
}
