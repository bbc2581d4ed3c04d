using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

// The client's server settings, read from Resources/config.xml. ServerUsername and ServerPassword are encrypted (Cryptography).
public class Config
{
	// When not 0, the port that ServerIp is given instead of its own (a test or host pointing at its own server).
	public static int PortOverride = 0;

	public bool UseDomainName;
	public string ServerUsername;
	public string ServerPassword;
	public string ServerDomain;
	public string ServerIp;
	public string ServerApplicationPath;
	public string ServerCardXmlPath;
	public string ServerCardXmlFile;
	public float PollInterval;
	public float ResendWaitForSeconds;

	public static Config GetConfig()
	{
		// config.xml must exist as a text asset, or asset is null and reading .text throws.
		TextAsset asset = Resources.Load("config") as TextAsset;
		Config config = Parse(asset.text);
		if (PortOverride != 0)
		{
			// Keeps the host and swaps in the override port, e.g. "host:8080" with PortOverride
			// 9000 gives "host:9000". A ServerIp with no port just gets ":9000" added.
			config.ServerIp = config.ServerIp.Split(':')[0] + ":" + PortOverride;
		}
		return config;
	}

	public static Config Parse(string xml)
	{
		// XmlSerializer fills the public fields by element name. Elements missing from the XML
		// leave their fields at the default.
		return (Config)new XmlSerializer(typeof(Config)).Deserialize(new StringReader(xml));
	}
}
