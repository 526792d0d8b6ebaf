/*
 * On start, calls StandaloneReaderDemo and then WritingDemo. The writing step builds three XML
 * file paths in the system temporary folder.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class StandAloneDemo : MonoBehaviour {

    void Start()
    { 
		StandaloneReaderDemo ();
        WritingDemo(); 
    }
	
	public void StandaloneReaderDemo()
	{
	}
	
    private void StandaloneUrlDemo()
    {
    }
	
    private void ShowMyDownloadedObjects(List<MyObject> myObjects)
    {
    }
	
    #region writing demo
    
    private void WritingDemo()
    {
        // GetTempPath ends with a directory separator, so plain concatenation yields a full file
        // path.
        string pathUserStatus = System.IO.Path.GetTempPath() + "xUserStatus.xml";
        string pathUserPuzzle = System.IO.Path.GetTempPath() + "xUserPuzzle.xml";
        string pathUserCharacter = System.IO.Path.GetTempPath() + "xUserCharacter.xml";
    }
    
    #endregion
    
    
}
