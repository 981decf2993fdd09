// Stand-in for Unity's 2D physics and rendering components (UnityEngine): bodies that move their
// transform, box triggers, line renderers and meshes, with only the members this project calls.
// Nothing is drawn; the data is kept as Unity keeps it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>Degrees a second.</summary>
        public float angularVelocity;
    }

    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public override Bounds bounds => new Bounds(transform.position, size);
    }

    /// <summary>
    /// The frame's physics step: bodies move and turn, and a body's collider that starts to overlap
    /// another sends OnTriggerEnter2D to both objects' behaviours, once per contact.
    /// </summary>
    static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step(float deltaTime)
        {
            var live = Engine.objects.Where(g => g.activeInHierarchy).ToList();
            foreach (Rigidbody2D body in live.Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null))
            {
                body.transform.position += (Vector3)(body.velocity * deltaTime);
                body.transform.Rotate(Vector3.forward, body.angularVelocity * deltaTime);
            }
            var colliders = live.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in colliders.Where(c => c.GetComponent<Rigidbody2D>() != null))
            {
                foreach (Collider2D b in colliders.Where(c => c.gameObject != a.gameObject && Overlap(a.bounds, c.bounds)))
                {
                    touching.Add((a, b));
                    if (contacts.Contains((a, b))) continue;
                    Enter(a, b);
                    Enter(b, a);
                }
            }
            contacts = touching;
        }

        static bool Overlap(Bounds a, Bounds b) =>
            System.Math.Abs(a.center.x - b.center.x) * 2 <= a.size.x + b.size.x &&
            System.Math.Abs(a.center.y - b.center.y) * 2 <= a.size.y + b.size.y;

        static void Enter(Collider2D self, Collider2D other)
        {
            if (self == null || other == null) return;
            foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList())
                Engine.Send(b, "OnTriggerEnter2D", other);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] List<Vector3> m_Positions = new List<Vector3>();
        public float startWidth = 1, endWidth = 1;

        public int positionCount
        {
            get => m_Positions.Count;
            set
            {
                while (m_Positions.Count < value) m_Positions.Add(Vector3.zero);
                m_Positions.RemoveRange(value, m_Positions.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;

        public int GetPositions(Vector3[] positions)
        {
            int count = System.Math.Min(positions.Length, m_Positions.Count);
            m_Positions.CopyTo(0, positions, 0, count);
            return count;
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector3[] normals = new Vector3[0];

        /// <summary>Each vertex gets the normalized sum of its triangles' face normals.</summary>
        public void RecalculateNormals()
        {
            var sums = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 face = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                sums[a] += face;
                sums[b] += face;
                sums[c] += face;
            }
            normals = sums.Select(n => n.normalized).ToArray();
        }
    }
}
