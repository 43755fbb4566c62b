// Stand-in del motor Unity: no es Unity. Solo los miembros que usan los scripts de src/
// y los pocos con los que el anfitrion (ejemplo/ y las pruebas) hace el papel del motor.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Only a null reference converts to false here; in Unity a destroyed object also converts
        /// to false.
        /// </summary>
        public static implicit operator bool(Object o)
        {
            return o is not null;
        }
    }

    public class GameObject : Object
    {
        static readonly List<GameObject> escena = new List<GameObject>();
        readonly List<Component> componentes = new List<Component>();

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag not defined in the
        /// project is set.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;

        public GameObject(string nombre)
        {
            name = nombre;
            transform = AddComponent<Transform>();
            escena.Add(this);
        }

        public void SetActive(bool valor)
        {
            activeSelf = valor;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            componentes.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return componentes.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type tipo)
        {
            return componentes.FirstOrDefault(tipo.IsInstanceOfType);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default;
        }

        /// <summary>
        /// An unknown tag simply yields an empty array here; Unity throws a UnityException for a
        /// tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return escena.Where(go => go.activeSelf && go.tag == tag).ToArray();
        }

        public static GameObject Find(string nombre)
        {
            return escena.FirstOrDefault(go => go.activeSelf && go.name == nombre);
        }

        //llama al metodo de cada script del objeto, aunque sea privado
        public void SendMessage(string metodo, object valor = null)
        {
            // A message that no component handles is skipped silently here, whereas Unity's
            // SendMessage by default logs an error when nothing receives it.
            foreach (Component c in componentes.ToArray())
            {
                MethodInfo m = c.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null)
                    m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { valor }, null);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        //angulos de Euler en grados, aplicados en el orden z, x, y como en Unity
        public Vector3 eulerAngles;

        //suma los angulos; basta para los giros sobre un solo eje que hacen los scripts
        public void Rotate(Vector3 angulos)
        {
            eulerAngles = new Vector3((eulerAngles.x + angulos.x) % 360f, (eulerAngles.y + angulos.y) % 360f, (eulerAngles.z + angulos.z) % 360f);
        }

        public Vector3 forward
        {
            get
            {
                double x = eulerAngles.x * Math.PI / 180, y = eulerAngles.y * Math.PI / 180;
                return new Vector3((float)(Math.Sin(y) * Math.Cos(x)), (float)-Math.Sin(x), (float)(Math.Cos(y) * Math.Cos(x)));
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object mensaje)
        {
            Debug.Log(mensaje);
        }
    }

    public class Collider : Component
    {
    }

    public class MeshRenderer : Component
    {
        /// <summary>
        /// A plain field here; in Unity reading renderer.material makes and returns a material
        /// instance of the renderer's own.
        /// </summary>
        public Material material;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector3> vectores = new Dictionary<string, Vector3>();

        public void SetVector(string propiedad, Vector3 valor)
        {
            vectores[propiedad] = valor;
        }

        public Vector3 GetVector(string propiedad)
        {
            return vectores.GetValueOrDefault(propiedad);
        }
    }

    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];

        //como en Unity, se entregan y se guardan copias
        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set => m_Vertices = (Vector3[])value.Clone();
        }

        public Vector3[] normals
        {
            get => (Vector3[])m_Normals.Clone();
            set => m_Normals = (Vector3[])value.Clone();
        }
    }

    public static class Shader
    {
        static readonly HashSet<string> claves = new HashSet<string>();

        public static void EnableKeyword(string clave)
        {
            claves.Add(clave);
        }

        public static void DisableKeyword(string clave)
        {
            claves.Remove(clave);
        }

        public static bool IsKeywordEnabled(string clave)
        {
            return claves.Contains(clave);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator *(Vector3 v, float f)
        {
            return new Vector3(v.x * f, v.y * f, v.z * f);
        }

        public override string ToString()
        {
            return $"({x:F2}, {y:F2}, {z:F2})";
        }
    }

    public enum KeyCode
    {
        C,
        UpArrow,
        DownArrow
    }

    public static class Input
    {
        //teclas pulsadas en este cuadro; el anfitrion las pone y las borra
        public static readonly HashSet<KeyCode> teclasPulsadas = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode tecla)
        {
            return teclasPulsadas.Contains(tecla);
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Random
    {
        static readonly System.Random azar = new System.Random();

        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so max is never returned here, whereas Unity's float Range
            // includes max.
            return min + (float)azar.NextDouble() * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object mensaje)
        {
            Console.WriteLine(mensaje);
        }
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type tipo)
        {
        }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menu)
        {
        }
    }
}
