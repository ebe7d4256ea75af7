// Stand-in for the Unity engine's geometry, physics and camera: only what src/ and play/ call.
namespace UnityEngine
{
	public record struct Vector3(float x,float y,float z)
	{
		public float magnitude
		{
			get { return MathF.Sqrt(Dot(this,this)); }
		}
		public static float Dot(Vector3 a,Vector3 b)
		{
			return a.x*b.x+a.y*b.y+a.z*b.z;
		}
		public static Vector3 MoveTowards(Vector3 current,Vector3 target,float maxDistanceDelta)
		{
			var way=target-current;
			return way.magnitude<=maxDistanceDelta?target:current+way*(maxDistanceDelta/way.magnitude);
		}
		public static Vector3 operator+(Vector3 a,Vector3 b)
		{
			return new Vector3(a.x+b.x,a.y+b.y,a.z+b.z);
		}
		public static Vector3 operator-(Vector3 a,Vector3 b)
		{
			return a+b*-1;
		}
		public static Vector3 operator*(Vector3 a,float d)
		{
			return new Vector3(a.x*d,a.y*d,a.z*d);
		}
		public override string ToString()
		{
			return "("+x+", "+y+", "+z+")";
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity;
	}

	public record struct Ray(Vector3 origin,Vector3 direction)
	{
		public Vector3 GetPoint(float distance)
		{
			return origin+direction*distance;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
	}

	/// <summary>
	/// A sphere of the radius round its object's position.
	/// </summary>
	public class Collider : Component
	{
		public float radius=1;
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest active collider that the ray meets within the distance.
		/// </summary>
		public static bool Raycast(Ray ray,out RaycastHit hitInfo,float maxDistance)
		{
			hitInfo=new RaycastHit();
			foreach(var c in GameObject.Active<Collider>())
			{
				var toCentre=c.transform.position-ray.origin;
				float along=Vector3.Dot(toCentre,ray.direction);
				float distance=along-MathF.Sqrt(c.radius*c.radius-Vector3.Dot(toCentre,toCentre)+along*along);
				if(!(distance>=0 && distance<=maxDistance))
					continue;
				maxDistance=distance;
				hitInfo.collider=c;
				hitInfo.point=ray.GetPoint(distance);
			}
			return hitInfo.collider!=null;
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get { return GameObject.Active<Camera>().FirstOrDefault(); }
		}
		/// <summary>
		/// From the camera's position through the screen point, the camera looking along +z with a field of view of 60°.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float perPixel=MathF.Tan(MathF.PI/6)/(Screen.height*0.5f);
			var direction=new Vector3((position.x-Screen.width*0.5f)*perPixel,(position.y-Screen.height*0.5f)*perPixel,1);
			return new Ray(transform.position,direction*(1/direction.magnitude));
		}
	}
}
