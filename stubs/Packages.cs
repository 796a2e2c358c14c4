/* Stand-in for the parts of Unity's UI, SceneManagement and TextMeshPro packages that the scripts in src/ call,
 * and for the StarterAssets namespace that ConversationManager imports. Not the engine: nothing is drawn or loaded.
 */
using System.Linq;
using UnityEngine;

namespace UnityEngine.UI {
    public class Image : Behaviour {
        public Color color;
    }

    public class Text : Behaviour {
        public string text;
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name;
    }

    public enum LoadSceneMode { Single }

    /// <summary>There are no scene files to load: LoadScene only tells sceneLoaded's listeners which scene it is.</summary>
    public static class SceneManager {
        public static event System.Action<Scene, LoadSceneMode> sceneLoaded;
        public static void LoadScene(string sceneName) => sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
    }
}

namespace TMPro {
    public class TMP_Text : Behaviour {
        public string text = "";
        public Color color;
        public TMP_TextInfo textInfo = new TMP_TextInfo();

        /// <summary>Lays out four vertices for each visible character of text, all in one mesh.</summary>
        public void ForceMeshUpdate() {
            int n = text.Count(c => !char.IsWhiteSpace(c));
            textInfo = new TMP_TextInfo { characterCount = n, characterInfo = new TMP_CharacterInfo[n] };
            textInfo.meshInfo = new[] { new TMP_MeshInfo { colors32 = new Color32[4 * n] } };
            for (int i = 0; i < n; i++) textInfo.characterInfo[i].vertexIndex = 4 * i;
        }

        /// <summary>Nothing is drawn here, so there is no mesh to push the vertex data to.</summary>
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags) { }
    }

    public class TMP_TextInfo {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[0];
    }

    public struct TMP_CharacterInfo {
        public int materialReferenceIndex;
        public int vertexIndex;
    }

    public struct TMP_MeshInfo {
        public Color32[] colors32;
    }

    public enum TMP_VertexDataUpdateFlags { Colors32 }
}

namespace StarterAssets { }
