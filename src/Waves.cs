/*
 * Animates a mesh every frame by offsetting its original vertices with sine waves and Perlin noise
 * on y and z, then recalculating the normals.
 */
using UnityEngine;

public class Waves : MonoBehaviour 
{
	private Vector3[] baseHeight;
	public float scaleY = 10.0F;
	public float speedY = 1.0f;
	public float noiseStrengthY = 4f;
		
	
	public float scaleZ = 10.0F;
	public float speedZ = 1.0f;
	public float noiseStrengthZ = 4f;
	
	// Use this for initialization
	void Start () 
	{
		

		
	}
	
	// Update is called once per frame
	void Update ()
	{
		var mesh= GetComponent<MeshFilter>().mesh;
		if(baseHeight== null){
			
			// The vertices are cached once so that the offsets never build up across frames.
			baseHeight= mesh.vertices;
		}
	
		
        var vertices = new Vector3[baseHeight.Length];
		for(var i=0;i<vertices.Length;i++){
			
			
			
			var vertex = baseHeight[i];
			// The phase uses x+y+z, so vertices with equal coordinate sums rise together.
			vertex.y += Mathf.Sin(Time.time*speedY+ baseHeight[i].x+baseHeight[i].y+baseHeight[i].z)*scaleY ;
			vertex.z += Mathf.Sin(Time.time*speedZ + baseHeight[i].x+baseHeight[i].y+baseHeight[i].z)*scaleZ;
			// The noise sample drifts slowly as the sine of time times 0.1 shifts its y input.
			vertex.y += Mathf.PerlinNoise(baseHeight[i].x,baseHeight[i].y+Mathf.Sin(Time.time *0.1f))* noiseStrengthY ;
			vertex.z += Mathf.PerlinNoise(baseHeight[i].x,baseHeight[i].y+Mathf.Sin(Time.time *0.1f))* noiseStrengthZ ;
			
			vertices[i]= vertex;
		}
		mesh.vertices = vertices;
		mesh.RecalculateNormals();
	
		
	}
}
