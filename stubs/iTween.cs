// Stand-in for the iTween tweening library: a small working replacement of the calls the game
// makes. MoveTo (path, speed, islocal, looptype pingPong, easetype linear, oncomplete on
// oncompletetarget), RotateTo(target, angles, time) and Stop(target) really move and turn the
// object frame by frame, through a component on it as iTween does.
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3[] mPath;
    bool mLocal, mPingPong, mBackward, mRotate;
    float mSpeed, mDistance, mLength, mElapsed, mDuration;
    Quaternion mFrom, mTo;
    string mOnComplete;
    GameObject mOnCompleteTarget;

    public static void MoveTo(GameObject target, Hashtable args)
    {
        foreach (var old in TweensOn(target).Where(t => !t.mRotate)) Destroy(old);
        var tween = target.AddComponent<iTween>();
        tween.mPath = (Vector3[])args["path"];
        tween.mSpeed = args.ContainsKey("speed") ? System.Convert.ToSingle(args["speed"]) : 1f;
        tween.mLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween.mPingPong = "pingPong".Equals(args["looptype"]);
        tween.mOnComplete = args["oncomplete"] as string;
        tween.mOnCompleteTarget = (args["oncompletetarget"] as GameObject) ?? target;
        for (int i = 1; i < tween.mPath.Length; i++) tween.mLength += Vector3.Distance(tween.mPath[i - 1], tween.mPath[i]);
        tween.Apply(tween.mPath[0]);
    }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        foreach (var old in TweensOn(target).Where(t => t.mRotate)) Destroy(old);
        var tween = target.AddComponent<iTween>();
        tween.mRotate = true;
        tween.mFrom = target.transform.rotation;
        tween.mTo = Quaternion.Euler(rotation);
        tween.mDuration = time;
    }

    public static void Stop(GameObject target)
    {
        foreach (var tween in TweensOn(target)) Destroy(tween);
    }

    void Update()
    {
        if (mRotate)
        {
            mElapsed += Time.deltaTime;
            // The turn runs at an even rate over time, without the easing that iTween applies by
            // default.
            transform.rotation = Quaternion.Slerp(mFrom, mTo, mDuration <= 0 ? 1f : mElapsed / mDuration);
            if (mElapsed >= mDuration) Destroy(this);
            return;
        }
        // The path is always walked at a constant speed, and the "easetype" and "delay" entries
        // are never read, where iTween eases by easeOutExpo unless told otherwise.
        mDistance += (mBackward ? -1f : 1f) * mSpeed * Time.deltaTime;
        if (mPingPong && (mDistance >= mLength || mDistance <= 0f))
        {
            mDistance = mDistance >= mLength ? mLength : 0f;
            mBackward = !mBackward;
        }
        Apply(PointAt(mDistance));
        if (!mPingPong && mDistance >= mLength)
        {
            Destroy(this);
            if (!string.IsNullOrEmpty(mOnComplete)) PlayerLoop.SendMessage(mOnCompleteTarget, mOnComplete, null);
        }
    }

    static iTween[] TweensOn(GameObject target)
    {
        return target.GetComponentsInChildren<iTween>(true).Where(t => t.gameObject == target).ToArray();
    }

    Vector3 PointAt(float distance)
    {
        for (int i = 1; i < mPath.Length; i++)
        {
            float segment = Vector3.Distance(mPath[i - 1], mPath[i]);
            if (distance <= segment || i == mPath.Length - 1)
            {
                return segment <= 0f ? mPath[i] : Vector3.Lerp(mPath[i - 1], mPath[i], distance / segment);
            }
            distance -= segment;
        }
        return mPath[0];
    }

    void Apply(Vector3 point)
    {
        if (mLocal) transform.localPosition = point;
        else transform.position = point;
    }
}
