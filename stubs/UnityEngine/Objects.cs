// Заглушка вместо Unity: объекты сцены, компоненты и плоская геометрия (только то, что вызывает src/ и хост).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.PlayerLoop;

namespace UnityEngine
{
    public class Object
    {
        //Копия объекта с детьми и компонентами; ссылки внутри копии указывают на ее же объекты
        public static GameObject Instantiate(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, map);
            copy.name += "(Clone)";
            foreach (Component component in map.Values.OfType<Component>())
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out Object mapped))
                            field.SetValue(component, mapped);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.SetActive(original.activeSelf);
            copy.components.Clear();
            map[original] = copy;
            foreach (Component component in original.components)
            {
                // Makes a shallow copy of every field, lists included, whereas Unity copies only
                // serialized fields and gives the clone its own collections.
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                // Awake and Start wait for the next frame here; Unity awakes an active clone
                // during Instantiate.
                if (clone is MonoBehaviour behaviour) behaviour.awoken = behaviour.started = false;
                copy.components.Add(clone);
                map[component] = clone;
            }
            copy.transform = (Transform)map[original.transform];
            copy.transform.parent = null;
            copy.transform.children = new List<Transform>();
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        //Уничтожает объект и его детей
        public static void Destroy(Object obj)
        {
            // Destroys at once and accepts only a GameObject, so anything else throws
            // InvalidCastException. Unity can also destroy components and waits until the end of
            // the frame.
            GameObject gameObject = (GameObject)obj;
            gameObject.transform.SetParent(null);
            Forget(gameObject);
        }

        static void Forget(GameObject gameObject)
        {
            gameObject.destroyed = true;
            GameObject.all.Remove(gameObject);
            foreach (Transform child in gameObject.transform.children) Forget(child.gameObject);
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        public string name;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; internal set; }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub, where Unity's new GameObject gets a
            // plain Transform.
            transform = AddComponent<RectTransform>();
            all.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => FrameLoop.StartCoroutine(this, routine);

        public static void print(object message) => Debug.Log(message);
    }

    //Плоская геометрия: мир совпадает с экраном, как у Canvas в режиме Overlay
    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; internal set; }
        public Vector2 localPosition;
        public Vector2 localScale = new Vector2(1, 1);
        public float rotationZ; //Поворот вокруг Z в градусах

        public Vector2 position
        {
            // Parent scale and rotation are ignored; the position is just the sum of local offsets
            // up the chain.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector2 world = position;
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        /// <summary>
        /// Only the Z angle is kept; the X and Y angles are dropped, unlike Unity.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => rotationZ += zAngle;
    }

    public class RectTransform : Transform { }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector2 worldPoint) => worldPoint;

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - rect.position;
            return true;
        }
    }

    public class Camera : Component { }

    public class Animator : Component
    {
        public float speed = 1;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public class Texture2D : Object
    {
        public readonly int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Rect rect;

        /// <summary>
        /// Keeps only the rect and drops the texture and pivot, which Unity's Sprite keeps.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect };
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
