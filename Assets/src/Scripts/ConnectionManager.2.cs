/*
 * Declares connection status and protocol enumerations, plus a struct of four unsigned integers
 * visible only inside the assembly.
 */
using System.CodeDom;
using System.Security.Cryptography;
using System.Xml.Serialization;
using GarbeRio.Extraordinaries;
using GarbeRio.Extraordinaries.Server;
using UnityEngine;

public enum ConnectionStatus { Inactive, Active, Complete, Failed, Waiting }
public enum Protocol { Http, Https, File }

internal struct ABCDStruct
{
	public uint A;
	public uint B;
	public uint C;
	public uint D;
}
