// Stands in for Unity's rendering, camera and UI components. Nothing is drawn: the start reads
// these values to show what the screen would, and art is blank placeholders.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial = new Material();
        [System.NonSerialized]
        private Material own;

        // Each renderer's material is its own, made from the shared one when first asked for.
        public Material material
        {
            get
            {
                if (own == null)
                {
                    own = new Material(sharedMaterial);
                }
                return own;
            }
            set { own = value; }
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first active, enabled camera tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled && go.activeInHierarchy && go.tag == "MainCamera")
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            return new Ray(transform.position, transform.forward);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}
