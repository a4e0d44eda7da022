// Stand-in for the game engine's UnityEngine API (the engine is not on these machines):
// sprites, renderers, text and the camera. Nothing is drawn: they hold the state the game sets.
namespace UnityEngine
{
	// A placeholder sprite: a name and a size, no art.
	public class Sprite : Object
	{
		readonly float width;
		readonly float height;

		public Sprite(string name, float width, float height)
		{
			this.name = name;
			this.width = width;
			this.height = height;
		}

		public Bounds bounds => new Bounds { size = new Vector3(width, height, 0f) };
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public int sortingOrder { get; set; }

		internal override void CopyStateFrom(Component source)
		{
			SpriteRenderer other = (SpriteRenderer)source;
			sprite = other.sprite;
			color = other.color;
			sortingOrder = other.sortingOrder;
		}
	}

	// There is no animation player: Play does nothing.
	public class Animator : Behaviour
	{
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; }

		internal override void CopyStateFrom(Component source)
		{
			text = ((TextMesh)source).text;
		}
	}

	// Maps screen pixels to world units as an orthographic camera does.
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;

		public static Camera main => (Camera)EngineLoop.components.Find(c => c is Camera && c.tag == "MainCamera" && EngineLoop.IsLive(c));

		float UnitsPerPixel => 2f * orthographicSize / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			Vector3 eye = transform.position;
			float x = eye.x + (screen.x - Screen.width / 2f) * UnitsPerPixel;
			float y = eye.y + (screen.y - Screen.height / 2f) * UnitsPerPixel;
			return new Vector3(x, y, eye.z);
		}

		// The inverse, for the host; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 eye = transform.position;
			float x = Screen.width / 2f + (world.x - eye.x) / UnitsPerPixel;
			float y = Screen.height / 2f + (world.y - eye.y) / UnitsPerPixel;
			return new Vector3(x, y, world.z - eye.z);
		}
	}
}
