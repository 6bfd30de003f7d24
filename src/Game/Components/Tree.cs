/*
 * Gives each tree instance a random tint, size and horizontal flip, and does this in edit mode as
 * well. During play it sways the tree by writing a sine value to the material's "_Skew" property
 * every frame.
 */
using UnityEngine;

namespace Game.Components
{
    [ExecuteInEditMode]
    public class Tree : MapEntity
    {
        SpriteRenderer renderer;
        Material material;
        [HideInInspector]
        public int _instanceId;
        public float scaleAmount = 1.5f;
        public float rndScaleAmount = 0.2f;
        public float rndColorAmount = 0.2f;
        
        public override void Awake()
        {
            base.Awake();
            renderer = GetComponent<SpriteRenderer>();
            // Randomising runs only when no ID is stored or the stored ID differs from this
            // object's instance ID. Storing the ID afterwards stops later Awake calls on the same
            // instance from rolling again.
            if (_instanceId == 0 || _instanceId != GetInstanceID())
            {
                renderer.color = new Color(Random.Range(1 - rndColorAmount, 1f), Random.Range(1 - rndColorAmount, 1f), Random.Range(1 - rndColorAmount, 1f));
                // The scale lies in scaleAmount ± rndScaleAmount/2, e.g. 1.4 to 1.6 with the
                // defaults; each colour channel lies in 0.8 to 1. About half the trees are flipped
                // on x.
                var theScale = Vector3.one * Random.Range(scaleAmount-rndScaleAmount/2, scaleAmount + rndScaleAmount/2);
                if(Random.Range(0,1f) < 0.5f)
                {
                    theScale.x = theScale.x * -1;
                }
                transform.localScale = theScale;
                _instanceId = GetInstanceID();
            }

            // renderer.material is taken only in play mode, since reading it gives this renderer
            // its own material instance.
            if(Application.isPlaying)
            material = renderer.material;
        }
        
        public override void Update()
        {
            // The skew runs from -0.25 to 0.25 on real time since startup, so time scale does not
            // affect it.
            if (Application.isPlaying)
                material.SetFloat("_Skew", Mathf.Sin(Time.realtimeSinceStartup) * 0.25f);
        }
    }
}
