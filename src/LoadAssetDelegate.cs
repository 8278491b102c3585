/*
 * Callback that loads a UnityEngine.Object, given a path and a System.Type.
 */
using System;
using UnityEngine;

public delegate UnityEngine.Object LoadAssetDelegate(string path, Type type);
