// Заглушка вместо Unity: элементы UI, пустой EventSystem и загрузка сцены (только то, что вызывают src/ и хост).
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Color32 color;
        public Sprite sprite;
    }

    public class CanvasScaler : Component
    {
        public Vector2 referenceResolution;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Component { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        //Новая сцена пуста: все объекты прежней уничтожаются
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject gameObject in GameObject.all.ToArray()) Object.Destroy(gameObject);
        }
    }
}
