/*
 * The first instance to start becomes the static Self, and GetMesh returns entry index of its
 * AllMesh array.
 */
using UnityEngine;

public class ChangeCol : MonoBehaviour {

    public Mesh[] AllMesh;
    static ChangeCol self = null;
    public static ChangeCol Self {
        get {
            return self;
        }
    }
	// Use this for initialization
	void Start () {
        if (self == null)
        {
            self = this;
        }
	}

    public static Mesh GetMesh(int index)
    {
        return self.AllMesh[index];
    }
}
