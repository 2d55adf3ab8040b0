/*
 * Three-state value, None, Seen or Acquired, with integer values rising in that order.
 */
using UnityEngine;

public enum SceneEnum { None, Seen, Acquired}
