// Stand-in for the Unity engine (not the engine, nor a renderer): cameras with Unity's screen and world
// mapping, and renderers, particles, animators and UI pieces as plain data that draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// The first active camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Scene)
                {
                    Camera c = go.tag == "MainCamera" && go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                    if (c != null && c.enabledValue)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public float aspect { get { return Screen.width / (float)Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        private float UnitsPerPixel { get { return orthographicSize / (Screen.height / 2f); } }

        /// <summary>
        /// Unity maps through the camera's projection and pixel rect, but this stub always maps as
        /// an orthographic camera covering the whole screen. Each pixel from the screen's centre is
        /// orthographicSize over half the screen height, so size 5 on a 720-high screen gives 5/360
        /// units. z passes through as depth along the camera's forward axis, and WorldToScreenPoint
        /// inverts the mapping.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 local = new Vector3((p.x - Screen.width / 2f) * UnitsPerPixel, (p.y - Screen.height / 2f) * UnitsPerPixel, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(local.x / UnitsPerPixel + Screen.width / 2f, local.y / UnitsPerPixel + Screen.height / 2f, local.z);
        }
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingLayerID;
        public int sortingOrder;
        public Material material;

        public string sortingLayerName
        {
            get { return SortingLayer.IDToName(sortingLayerID); }
            set { sortingLayerID = SortingLayer.NameToID(value); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public struct MinMaxCurve
    {
        public float constant;

        public MinMaxCurve(float constant) { this.constant = constant; }

        public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
    }

    public class ParticleSystem : Component
    {
        internal bool emissionEnabled = true;
        internal MinMaxCurve rateOverTime = 10;
        internal float startSpeedMultiplier = 1;
        internal MinMaxCurve startLifetime = 5;

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public MainModule main { get { return new MainModule(this); } }

        /// <summary>
        /// A view of its particle system, as Unity's modules are: setting a copy sets the system.
        /// </summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return system.rateOverTime; } set { system.rateOverTime = value; } }
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public float startSpeedMultiplier { get { return system.startSpeedMultiplier; } set { system.startSpeedMultiplier = value; } }
            public MinMaxCurve startLifetime { get { return system.startLifetime; } set { system.startLifetime = value; } }
        }
    }

    public class Animator : Behaviour { }

    public class CanvasGroup : Component
    {
        private float alphaValue = 1;

        public float alpha { get { return alphaValue; } set { alphaValue = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class CanvasScaler : Component
    {
        public float scaleFactor = 1;
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class Antialiasing : UnityEngine.MonoBehaviour { }
}
