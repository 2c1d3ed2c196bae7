/*
 * Static helpers for Unix time in whole seconds and for the world-space area seen by the main
 * orthographic camera.
 */
using UnityEngine;

public class Helpers : MonoBehaviour {
    public static double GetTimeStamp() {
        System.DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        System.TimeSpan elapsed = System.DateTime.UtcNow.ToUniversalTime() - epoch;
        return System.Math.Floor(elapsed.TotalSeconds);
    }
    public static System.DateTime ConvertFromUnixTimestamp(double timestamp) {
        return new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds(timestamp);
    }
    public static double ConvertToUnixTimestamp(System.DateTime date) {
        System.DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        // ToUniversalTime treats an Unspecified-kind date as local time, and the result is
        // floored, so a round trip of 90.7 seconds gives 90.
        return System.Math.Floor((date.ToUniversalTime() - epoch).TotalSeconds);
    }
    public static Bounds OrthographicBounds() {
        float aspect = (float)Screen.width / (float)Screen.height;
        // With orthographicSize 5 on a 1920 by 1080 screen, the bounds are 10 high and about 17.78
        // wide, centred on the camera.
        float height = Camera.main.orthographicSize * 2f;
        return new Bounds(Camera.main.transform.position, new Vector3(height * aspect, height, 0f));
    }
}
