/*
 * Holds a time split into minutes, seconds and milliseconds as floats, all set together by the
 * constructor.
 */
using UnityEngine;

public struct timeFormat {
    public float minutes;
    public float seconds;
    public float mseconds;
    
    public timeFormat(float min, float sec, float msec) {
        minutes = min;
        seconds = sec;
        mseconds = msec;
    }
}
