// Stand-in for the engine's rendering, audio and animation (UnityEngine): plain records of what
// the scripts asked for, kept so the host and tests can read them. Nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1
    }

    public enum FontStyle
    {
        Normal,
        Bold
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Camera : Behaviour
    {
        public DepthTextureMode depthTextureMode;
        public float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.tag == "MainCamera")
                        return camera;
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float scale = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) / (Screen.height / 2f);
            Vector3 local = new Vector3((position.x - Screen.width / 2f) * scale, (position.y - Screen.height / 2f) * scale, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip lastPlayed { get; private set; }
        public int playCount { get; private set; }

        public void PlayOneShot(AudioClip clip)
        {
            lastPlayed = clip;
            playCount++;
        }
    }

    /// <summary>
    /// No state machine runs here, so the current state has no name.
    /// </summary>
    public struct AnimatorStateInfo
    {
        public bool IsName(string name)
        {
            return false;
        }
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();

        public readonly List<string> triggers = new List<string>();

        public static int StringToHash(string name)
        {
            // This hash is not Unity's, so its ids differ from those the engine gives for the same
            // name.
            int hash = 17;
            foreach (char c in name)
            {
                hash = hash * 31 + c;
            }
            names[hash] = name;
            return hash;
        }

        static string Name(int id)
        {
            string name;
            return names.TryGetValue(id, out name) ? name : id.ToString();
        }

        /// <summary>
        /// Floats and bools are dropped here, while Unity keeps them as parameter values that
        /// GetFloat and GetBool return.
        /// </summary>
        public void SetFloat(int id, float value) { }
        public void SetBool(int id, bool value) { }
        public void SetTrigger(int id) { triggers.Add(Name(id)); }
        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }

        public float GetLayerWeight(int layerIndex)
        {
            float value;
            return layerWeights.TryGetValue(layerIndex, out value) ? value : 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }
    }

    public class Animation : Behaviour
    {
        public string playing;

        public bool isPlaying
        {
            get { return playing != null; }
        }

        public bool Play(string animation)
        {
            // This always reports success, whereas Unity returns false when no clip of that name
            // exists.
            playing = animation;
            return true;
        }

        public void Stop(string name)
        {
            if (playing == name)
                playing = null;
        }
    }
}
