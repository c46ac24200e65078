/*
 * Animates a camera's projection matrix from its current value to a target over a set time.
 * BlendToMatrix stops any running blend and starts a coroutine. Each frame the coroutine lerps all
 * 16 elements, then sets the exact target at the end.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MatrixBlender : MonoBehaviour {
    public static Matrix4x4 MatrixLerp(Matrix4x4 from, Matrix4x4 to, float time)
    {
        var ret = new Matrix4x4();
        for(int i=0;i<16;i++)
            ret[i] = Mathf.Lerp(from[i], to[i], time);
        return ret;
    }
 
    IEnumerator LerpFromTo(Matrix4x4 src, Matrix4x4 dest, float duration)
    {
        var startTime = Time.time;
        while(Time.time-startTime < duration)
        {
            // With a duration of 2, at 0.5 s elapsed t is 0.25.
            GetComponent<Camera>().projectionMatrix = MatrixLerp(src,dest,(Time.time-startTime)/duration);
            yield return 1;
        }
        // The loop exits before t reaches 1, so this line sets the final matrix exactly.
        GetComponent<Camera>().projectionMatrix = dest;
    }
 
    public Coroutine BlendToMatrix (Matrix4x4 targetMatrix, float duration)
    {
        StopAllCoroutines();
        return StartCoroutine (LerpFromTo(GetComponent<Camera>().projectionMatrix, targetMatrix, duration));
    }
}
