/*
 * Its static constructor runs once, loading the cards text asset from Resources and passing its
 * XML to CardManager.Initialize.
 */
using UnityEngine;
using GarbeRio.GameEngine;

public class StaticInitializer
{	
	static StaticInitializer()
	{
		TextAsset cX = Resources.Load("cards", typeof(TextAsset)) as TextAsset;
        string cardXml = cX.text;
		
		
		CardManager.Initialize(  cardXml );		
	}
};
