/*
 * Singleton holding a texture, initially null, and a false saving flag.
 */
using UnityEngine;

public class SaveGameManager : MonoSingleton<SaveGameManager> {
	
	Texture2D mScreenImage = null;
	bool mSaving = false;
	
}
