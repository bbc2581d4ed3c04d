/*
 * Saves and restores six int arrays of MainSupport.gameState in PlayerPrefs. Each key joins the
 * array's position in the call sequence with the element index. The static arrayIndex counter is
 * reset at the start of each pass, so WriteGameState and ReadGameState must handle the arrays in
 * the same order.
 */
using UnityEngine;

public class SaveLoad
{
  /// <summary>
  /// Counts which array in the sequence is being handled. It moves up by one after each array.
  /// </summary>
  private static int arrayIndex=0;

  public static void WriteGameState()
  {
    GameState gState = MainSupport.gameState;
    arrayIndex=0;
    
    saveIntArray(ref gState.levelStateCircus);
    saveIntArray(ref gState.levelStateJungle);
    saveIntArray(ref gState.levelStateCandy);
    saveIntArray(ref gState.highscoresCircus);
    saveIntArray(ref gState.highscoresJungle);
    saveIntArray(ref gState.highscoresCandy);
    
  }

  public static bool ReadGameState()
  {
    arrayIndex=0;
    
    // Key "00" is element 0 of the first array. Its presence is taken to mean that a save exists.
    if (!PlayerPrefs.HasKey("00"))
      return false;

    // A fresh GameState is created first. Any array still null afterwards gets 10 elements in
    // restoreIntArray.
    MainSupport.gameState = new GameState();
    GameState gState = MainSupport.gameState;
    
    restoreIntArray(ref gState.levelStateCircus);
    restoreIntArray(ref gState.levelStateJungle);
    restoreIntArray(ref gState.levelStateCandy);
    restoreIntArray(ref gState.highscoresCircus);
    restoreIntArray(ref gState.highscoresJungle);
    restoreIntArray(ref gState.highscoresCandy);
    
    return true;
  }

  private static void saveIntArray(ref int[] arrayToSave)
  { 
    for(int i=0; i<arrayToSave.Length; ++i)
    {
      // The key is the array position followed by the index. For example, array 2, element 3 gives
      // "23".
      PlayerPrefs.SetInt(arrayIndex.ToString()+i, arrayToSave[i]);
    }
    arrayIndex++;
  }

  private static void restoreIntArray(ref int[] arrayToRestore)
  {
    if (arrayToRestore == null)
      arrayToRestore = new int[10];
    
    for(int i=0; i<arrayToRestore.Length; ++i)
    {
      // A missing key reads back as -1 and throws. A value saved as -1 throws in the same way.
      arrayToRestore[i] = PlayerPrefs.GetInt(arrayIndex.ToString()+i, -1);
      if (arrayToRestore[i] == -1)
        throw new System.Exception("saved data not found for key: "+arrayIndex.ToString()+i);
    }
    arrayIndex++;
  }

}
