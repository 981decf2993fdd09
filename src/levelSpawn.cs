/*
 * Scatters water and mineral prefabs, as children of this object, over a triangle that starts at
 * the top centre of a box collider and widens toward the bottom. At each grid point, Perlin noise
 * is compared against a randomised threshold that grows with depth, and a point that passes spawns
 * one object. The scatter runs once, at Start.
 */
using UnityEngine;

public class levelSpawn : MonoBehaviour
{
    [SerializeField] private BoxCollider2D m_BoxCollider;
    [Range(0, 1)]
    [SerializeField] private float m_WaterProbability;
    [SerializeField] private Vector2Int m_Resolution;
    [SerializeField] float _treshup;
    [SerializeField] float _treshdown;
    [SerializeField] GameObject _water;
    [SerializeField] GameObject _meneral;


    private void Start()
    {
        CalcNoise();
    }

    private void CalcNoise()
    {

        Vector3 boxCenter = m_BoxCollider.bounds.center;

        float width = m_BoxCollider.size.x;
        float height = m_BoxCollider.size.y;
        float stepSizeX = width / m_Resolution.x;
        float stepSizeY = height  / m_Resolution.y;

        Vector2 startPoint = new Vector2(boxCenter.x , boxCenter.y + height / 2);

        for (int y = 1; y < m_Resolution.y; y++)
        {
            float normalizedHeight = Mathf.InverseLerp(0, m_Resolution.y, y);
            // Row width grows linearly with depth: at a resolution of 10 by 10, row 5 has
            // normalised height 0.5 and width 5. Integer halving then runs x from -2 to 1, which
            // gives four points.
            int rowWidth = (int)(normalizedHeight * m_Resolution.x);

            // The threshold rises by half the normalised depth, capped at 0.3 above _treshup.
            float threshold = _treshup +     Mathf.Clamp(normalizedHeight / 2,0,0.3f);

            for (int x = -(rowWidth / 2); x < rowWidth / 2; x++)
            {
                Vector2 currentPoint = new Vector2(startPoint.x + (stepSizeX * x) ,startPoint.y - (stepSizeY * y));
                // Noise is sampled at world coordinates, so the pattern depends on where the box
                // sits.
                float noise = Mathf.PerlinNoise(currentPoint.x , currentPoint.y );

                if(noise > Random.Range(threshold + 0.2f,threshold - 0.2f))
                { 
                    float type = Random.Range(0f, 1f);
                    // Each spawn is offset from its grid point by up to 0.25 units on each axis.
                    Vector2 jitterPos = new Vector2(Random.Range(-0.25f, 0.25f), Random.Range(-0.25f, 0.25f));
                    Vector2 position = currentPoint + jitterPos;
                    // A spawned point becomes water with probability m_WaterProbability, and a
                    // mineral otherwise.
                    if (type < m_WaterProbability)
                        Instantiate(_water, new Vector3(position.x, position.y, 0), Quaternion.identity, transform);
                    else
                        Instantiate(_meneral, new Vector3(position.x, position.y, 0), Quaternion.identity, transform);
                }
            }
        }
    }
}
