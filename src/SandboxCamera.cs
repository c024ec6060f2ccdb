/*
 * Drives a touch-controlled camera that pans, orbits and zooms around the planeSelect transform.
 * Each frame, Update tracks up to two fingers in two slots by fingerId, keeping each finger's last
 * recorded screen position. While both slots are filled and no gesture is set, guessGesture
 * compares the fingers' current positions with the recorded ones and fixes the gesture as zoom or
 * rotate. The gesture stays set until a finger leaves. With no gesture and exactly one touch, a
 * finger near a screen edge pans the camera along world x or z.
 */
using UnityEngine;
using System;

public class SandboxCamera : MonoBehaviour {
    public Transform planeSelect;

    /// <summary>
    /// Divides the per-frame change in finger spacing, in pixels, to get the zoom step in world
    /// units.
    /// </summary>
    public float sensitivityZoom = 10.0f;
    /// <summary>
    /// Divides the rotation amount, so smaller values orbit faster.
    /// </summary>
    public float sensitivityRotate = 0.1f;
    public float maxDistZoomIn = 1.0f;
    public float maxDistZoomOut = 20.0f;
    public float speedMoving = 3.0f;
    /// <summary>
    /// The edge zone is the screen size divided by this value, e.g. a 1800-pixel-wide screen gives
    /// a 200-pixel band on the left and right.
    /// </summary>
    public float moveSizeBorder = 9.0f;

    /// <summary>
    /// Screen position of the first finger when it touched down, then its position in the previous
    /// frame once a gesture is running.
    /// </summary>
    private Vector2 finger1;

    /// <summary>
    /// -1 marks the slot as free; otherwise it holds the Unity fingerId of the touch tracked in
    /// this slot.
    /// </summary>
    private int finger1ID = -1;

    private Vector3 oldFinger1Pos;
    private Vector3 oldFinger2Pos;

    private Vector2 finger2;

    private int finger2ID = -1;

    /// <summary>
    /// Scratch buffer for the four candidate distances in getExpectedDirectionRotate.
    /// </summary>
    private float[] arrDist = new float[4];

    /// <summary>
    /// -1 for no gesture, 0 for rotate, 1 for zoom. It is static, so every instance shares it and
    /// getCurrentGesture can read it.
    /// </summary>
    private static int currentGesture = -1;


    void Start() {

    }

    /// <summary>
    /// While no gesture is set, finger1 and finger2 are not updated, so the change is measured from
    /// the touch-down positions. Example with a starting spacing of 300: a spacing of 340 differs
    /// by 40, which is over 30, so the gesture is zoom. A spacing of 310 differs by 10, which is
    /// under 20, and if the fingers moved 20 pixels each (40 in total, over 30), the gesture is
    /// rotate. Otherwise the gesture stays -1 and is tested again next frame.
    /// </summary>
    void guessGesture(Touch currFinger1, Touch currFinger2) {
        if (Mathf.Abs(Vector2.Distance(finger1, finger2) - Vector2.Distance(currFinger1.position, currFinger2.position)) > Vector2.Distance(finger1, finger2) / 10) {
            currentGesture = 1;
        } else if (Mathf.Abs(Vector2.Distance(currFinger1.position, currFinger2.position) - Vector2.Distance(finger1, finger2)) < Vector2.Distance(finger1, finger2) / 15
            && Vector2.Distance(finger1, currFinger1.position) + Vector2.Distance(finger2, currFinger2.position) > Vector2.Distance(finger1, finger2) / 10) {
            currentGesture = 0;
        }
    }

    /// <summary>
    /// Rotates a screen point about the z axis, so positive angles turn it counterclockwise in the
    /// x-y plane.
    /// </summary>
    Vector2 RotatePointAroundPivot(Vector2 point, Vector2 pivot, float angles) {
        Vector2 dir = point - pivot;
        dir = Quaternion.Euler(0, 0, angles) * dir;
        point = dir + pivot;
        return point;
    }

    /// <summary>
    /// Turns both recorded finger positions 10 degrees each way around their midpoint and finds
    /// which of the four results lies closest to the current touches. Returns true when the closest
    /// is a +10 degree result, meaning the twist runs counterclockwise. On a tie, the lower index
    /// wins because the comparison is strict.
    /// </summary>
    bool getExpectedDirectionRotate(Touch currFinger1, Touch currFinger2) {
        Vector2 defFinger1Env1 = RotatePointAroundPivot(finger1, (finger1 + finger2) / 2, 10);
        Vector2 defFinger1Env2 = RotatePointAroundPivot(finger1, (finger1 + finger2) / 2, -10);

        Vector2 defFinger2Env1 = RotatePointAroundPivot(finger2, (finger1 + finger2) / 2, 10);
        Vector2 defFinger2Env2 = RotatePointAroundPivot(finger2, (finger1 + finger2) / 2, -10);

        float distFinger1Env1 = Vector2.Distance(defFinger1Env1, currFinger1.position);
        float distFinger1Env2 = Vector2.Distance(defFinger1Env2, currFinger1.position);

        float distFinger2Env1 = Vector2.Distance(defFinger2Env1, currFinger2.position);
        float distFinger2Env2 = Vector2.Distance(defFinger2Env2, currFinger2.position);

        arrDist[0] = distFinger1Env1;
        arrDist[1] = distFinger1Env2;
        arrDist[2] = distFinger2Env1;
        arrDist[3] = distFinger2Env2;

        float minDist = Single.PositiveInfinity;
        int idxArr = -1;

        for (int i = 0; i < 4; i++) {
            if (minDist > arrDist[i]) {
                minDist = arrDist[i];
                idxArr = i;
            }
        }

        if (idxArr == 0 || idxArr == 2) {
            return true;
        }

        return false;
    }

    public static int getCurrentGesture() {
        return currentGesture;
    }


    // Update is called once per frame
    void Update() {
        // A touch that began this frame fills slot 1 first and slot 2 only if slot 1 is taken.
        // Touch 1 is checked after touch 0, so two fingers landing in the same frame fill both
        // slots.
        if (Input.touchCount > 0 && finger1ID == -1) {
            if (Input.GetTouch(0).phase == TouchPhase.Began) {
                finger1 = Input.GetTouch(0).position;
                finger1ID = Input.GetTouch(0).fingerId;
            }
        } else if (Input.touchCount > 0 && finger2ID == -1) {
            if (Input.GetTouch(0).phase == TouchPhase.Began) {
                finger2 = Input.GetTouch(0).position;
                finger2ID = Input.GetTouch(0).fingerId;
            }
        }

        if (Input.touchCount > 1 && finger1ID == -1) {
            if (Input.GetTouch(1).phase == TouchPhase.Began) {
                finger1 = Input.GetTouch(1).position;
                finger1ID = Input.GetTouch(1).fingerId;
            }
        } else if(Input.touchCount > 1 && finger2ID == -1) {
            if (Input.GetTouch(1).phase == TouchPhase.Began) {
                finger2 = Input.GetTouch(1).position;
                finger2ID = Input.GetTouch(1).fingerId; 
            }
        }


        // Frees a slot when its finger ends or is canceled, so that a later touch can take the
        // slot.
        if (Input.touchCount > 0) {
            if (finger1ID == Input.GetTouch(0).fingerId) {
                if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled) {
                    finger1ID = -1;
                }
            } else if (finger2ID == Input.GetTouch(0).fingerId) {
                if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled) {
                    finger2ID = -1;
                }
            }
        }

        if (Input.touchCount > 1) {
            if (finger1ID == Input.GetTouch(1).fingerId) {
                if (Input.GetTouch(1).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Canceled) {
                    finger1ID = -1;
                }
            } else if (finger2ID == Input.GetTouch(1).fingerId) {
                if (Input.GetTouch(1).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Canceled) {
                    finger2ID = -1;
                }
            }
        }

        Touch currFinger1 = new Touch();
        Touch currFinger2 = new Touch();

        // Pairs the current touches with the slots by fingerId, so finger1 is always compared with
        // its own earlier position.
        if (finger1ID != -1 && finger2ID != -1) {
            if (Input.GetTouch(0).fingerId == finger1ID) {
                currFinger1 = Input.GetTouch(0);
                currFinger2 = Input.GetTouch(1);
            } else {
                currFinger1 = Input.GetTouch(1);
                currFinger2 = Input.GetTouch(0);
            }
        }

        // Lifting either finger clears the gesture, so the next two-finger contact is classified
        // again.
        if (finger1ID == -1 || finger2ID == -1) {
            currentGesture = -1;
        }

        if (currentGesture == -1 && finger1ID != -1 && finger2ID != -1) {
            guessGesture(currFinger1, currFinger2);
        }

        if (currentGesture == -1 && Input.touchCount == 1) {
            Touch singleFinger = Input.GetTouch(0);

            if (singleFinger.position.x > Screen.width - Screen.width / moveSizeBorder) {
                transform.Translate(Time.deltaTime * speedMoving, 0, 0, Space.World);
            } else if (singleFinger.position.x < Screen.width / moveSizeBorder) {
                transform.Translate(Time.deltaTime * -speedMoving, 0, 0, Space.World);
            }

            if (singleFinger.position.y > Screen.height - Screen.height / moveSizeBorder) {
                float y = transform.position.y;
                transform.Translate(0, 0, Time.deltaTime * speedMoving, Space.World);
                transform.position = new Vector3(transform.position.x,
                                                 y,
                                                 transform.position.z);
            } else if (singleFinger.position.y < Screen.height / moveSizeBorder) {
                float y = transform.position.y;
                transform.Translate(0, 0, Time.deltaTime * -speedMoving, Space.World);
                transform.position = new Vector3(transform.position.x,
                                                 y,
                                                 transform.position.z);
            }

        }



        // Motion is the sum of both fingers' travel since the last frame, with its sign set by the
        // twist direction. Example: 20 pixels with sensitivityRotate 0.1 at a deltaTime of 0.016
        // orbits 3.2 degrees about world up.
        if (currentGesture == 0) {
            float diffFinger1 = 0;
            bool expectedDirectionRotate = getExpectedDirectionRotate(currFinger1, currFinger2);
            if (expectedDirectionRotate) {
                diffFinger1 = Vector2.Distance(finger1, currFinger1.position) + Vector2.Distance(finger2, currFinger2.position);
            } else {
                diffFinger1 = -(Vector2.Distance(finger1, currFinger1.position) + Vector2.Distance(finger2, currFinger2.position));
            }
            Vector3 dirToCenter = (planeSelect.transform.position - this.transform.position).normalized;
            transform.RotateAround(planeSelect.transform.position, new Vector3(0, 1, 0), diffFinger1 / sensitivityRotate * Time.deltaTime);
            // Stores the current positions, so the next frame measures only new motion.
            finger1 = currFinger1.position;
            finger2 = currFinger2.position;
        }

        if (currentGesture == 1) {
            float currDist = Vector2.Distance(finger1, finger2);
            // Positive when the fingers move closer together, which moves the camera away from the
            // target; spreading the fingers moves it closer.
            float diffFinger2 = currDist - Vector2.Distance(currFinger1.position, currFinger2.position);
            finger1 = currFinger1.position;
            finger2 = currFinger2.position;

            Vector3 dirToCenter = (planeSelect.transform.position - this.transform.position).normalized;
            // The step is applied only if the tested position stays strictly between maxDistZoomIn
            // and maxDistZoomOut from the target. Otherwise the camera does not move that frame.
            if (Vector3.Distance(transform.position - dirToCenter * diffFinger2 / sensitivityZoom, planeSelect.transform.position) > maxDistZoomIn
                && Vector3.Distance(transform.position - dirToCenter * diffFinger2 / sensitivityZoom, planeSelect.transform.position) < maxDistZoomOut) {
                transform.position -= dirToCenter * (diffFinger2 / sensitivityZoom) * Time.deltaTime;
            }

        }


    }
}
