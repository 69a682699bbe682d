/*
 * Sets a named texture on the material of each listed renderer, either on demand or on SM_Died
 * when onDeath is set. OnDestroy destroys those material instances unless the game is quitting.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class MapHelper_SetTextureItem
{
	public Renderer mesh;
	[HideInInspector]
	public Material matInstance;

	public Texture2D texture_color;
	public string texture_name;
}

public class MapHelper_SetTexture : MonoBehaviour
{
	[SerializeField]
	public MapHelper_SetTextureItem[] meshes;

	public bool onDeath;
	public string NOTES;

	public virtual void SM_ApplyTexture()
	{
		foreach ( var m in meshes )
		{
			if ( m != null && m.mesh )
			{
				// Reading Renderer.material makes a copy for this renderer, and it is stored so
				// OnDestroy can free it.
				m.matInstance = m.mesh.material;

				if ( !string.IsNullOrEmpty( m.texture_name ) && m.texture_color )
					m.matInstance.SetTexture( m.texture_name, m.texture_color ); 
			}
		}
	}

	public virtual void SM_Died()
	{
		if ( onDeath )
			SM_ApplyTexture();
	}

	public virtual void OnDestroy()
	{
		if ( Game.IsQuitting )
			return;

		foreach ( var m in meshes )
		{
			if ( m != null && m.matInstance != null )
				GameObject.DestroyImmediate( m.matInstance );
		}
	}
}
