/*
 * Static helpers for a Unity game. They cover string and filename tidying, array and stack
 * editing, and hierarchy searches with layer setting. They also cover bounds and mesh measurement,
 * vector, angle and rectangle maths, and colour conversion. The rest handle keyboard text entry,
 * weighted random picks, reading query values from the page URL and an MD5 digest of a score. The
 * methods keep no state between calls, and the only class-level data is the constant mixed into
 * that digest. Many overloads just forward to a fuller version with default arguments, and a few
 * helpers build on others, such as GetLargestMesh on GetSharedMeshes and Volume, and Shrink on
 * ModifyRect.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Utilities {

    /// <summary>
    /// Appended after the score and school code in Md5Sum, so every digest that method produces
    /// changes whenever this value changes.
    /// </summary>
    private const string salt = "SALT_PLACEHOLDER";

    /// <summary>
    /// Appends original repeats times, e.g. ("ab", 3) gives "ababab"; a count of zero or less gives
    /// an empty string because the loop never runs.
    /// </summary>
    public static string Repeat(string original, int repeats) {
        var s = new StringBuilder(string.Empty);

        for(var i = 0; i < repeats; i++) {
            s.Append(original);
        }

        return s.ToString();
    }

    public static string projectDirectory {
        get {
            if (Application.isEditor) {
                // Cuts dataPath at its last slash or backslash, dropping the final folder, e.g.
                // "/Proj/Assets" becomes "/Proj". The separator index is looked up twice: once as
                // the start of the removal and once to work out how many characters follow it.
                return Application.dataPath.Remove(Application.dataPath.LastIndexOfAny("\\/".ToCharArray()), Application.dataPath.Length - Application.dataPath.LastIndexOfAny("\\/".ToCharArray()));
            } else {
                // Outside the editor it only logs and returns dataPath unchanged, not its parent
                // folder.
                Debug.Log("This property should only be called in the editor");
                return Application.dataPath;
            }
        }
    }

    /// <summary>
    /// Removes all null entries from the array
    /// </summary>
    /// <param name="array"></param>
    public static void TrimArray<T>(ref T[] array) where T : class {
        // Forwards with resize set to true, so the caller's array ends up exactly as long as its
        // non-null count.
        TrimArray<T>(ref array, true);
    }

    /// <summary>
    /// Removes all null entries from the array
    /// </summary>
    /// <param name="array"></param>
    /// <param name="resize">Should the unused entries be removed or just left as null</param>
    public static void TrimArray<T>(ref T[] array, bool resize) where T : class {
        // Compacts in one pass and keeps order: each non-null entry moves left by the number of
        // nulls seen before it. E.g. [a, null, b, null, c] has a at 0, b at 1 and c at 2 once the
        // loop ends, with nullcount 2.
        var nullcount = 0;

        for (var i = 0; i < array.Length; i++) {
            if (array[i] != null) {
                array[i - nullcount] = array[i];
            } else {
                nullcount++;
            }
        }

        // Array.Resize keeps the first Length minus nullcount slots, which are exactly the
        // compacted entries, and the ref parameter hands the new array back to the caller. With no
        // nulls there is no resize, so the same array instance stays.
        if (resize && nullcount > 0) {
            Array.Resize(ref array, array.Length - nullcount);
        }
    }

    /// <summary>
    /// Resizers a 2d array. Extra data will be null
    /// data will be truncated
    /// </summary>
    /// <param name="original"></param>
    /// <param name="rows">"Height" of the new array</param>
    /// <param name="columns">"Width" of the new array</param>
    public static void ResizeArray<T>(ref T[,] original, int rows, int columns) {
        // Copies only the overlap of old and new sizes, min(old rows, rows) by min(old columns,
        // columns); every other cell keeps default(T). E.g. resizing 3x4 to 2x6 copies a 2x4 block
        // and leaves columns 4 and 5 at their default.
        var newArray = new T[rows, columns];

        for (var i = 0; i < Mathf.Min(original.GetLength(0), rows); i++) {
            for (var j = 0; j < Mathf.Min(original.GetLength(1), columns); j++) {
                newArray[i, j] = original[i, j];
            }
        }

        // Swaps the caller's variable to the new array; the old array's contents are not touched.
        original = newArray;
    }

    /// <summary>
    /// Same overlap copy as the ref overload, but it returns the new array and leaves the caller's
    /// variable pointing at the original.
    /// </summary>
    public static T[,] ResizeArray<T>(T[,] original, int rows, int columns) {
        var newArray = new T[rows, columns];

        for (var i = 0; i < Mathf.Min(original.GetLength(0), rows); i++) {
            for (var j = 0; j < Mathf.Min(original.GetLength(1), columns); j++) {
                newArray[i, j] = original[i, j];
            }
        }

        return newArray;
    }

    /// <summary>
    /// Removes the topmost occurrence of element and keeps the order of the rest. Items above it
    /// are popped into tempStack, the element itself is popped, then the items are pushed back.
    /// Being reversed twice restores their order. If element is absent, the stack is left as it
    /// was.
    /// </summary>
    public static void Remove<T>(T element, ref Stack<T> stack) where T : class {
        if (stack.Contains(element)) {
            var tempStack = new Stack<T>();

            // With the class constraint, != here compares references, so the loop stops at this
            // exact instance.
            while (stack.Peek() != element) {
                tempStack.Push(stack.Pop());
            }
            stack.Pop();

            while (tempStack.Count > 0) {
                stack.Push(tempStack.Pop());
            }
        }
    }

    /// <summary>
    /// Strips only spaces and tabs from both ends, one character per loop turn; newlines and other
    /// whitespace stay (Prune also removes \r and \n). An all-blank input ends as an empty string,
    /// since StartsWith and EndsWith are false on "".
    /// </summary>
    public static string Trim(string original) {
        while (original.StartsWith(" ") || original.StartsWith("\t")) {
            original = original.Substring(1, original.Length - 1);
        }

        while (original.EndsWith(" ") || original.EndsWith("\t")) {
            original = original.Substring(0, original.Length - 1);
        }

        return original;
    }

    public static void SetMaterial(GameObject parent, Material material) {
        if (material != null && parent != null) {
            // GetComponentsInChildren without includeInactive covers parent and its active
            // descendants only. Nothing happens when either argument is null.
            var renderers = parent.GetComponentsInChildren<Renderer>();

            foreach (var renderer in renderers) {
                renderer.material = material;
            }
        }
    }

    public static void SetMaterialColor(GameObject parent, Color color) {
        if (parent != null) {
            var renderers = parent.GetComponentsInChildren<Renderer>();

            foreach (var renderer in renderers) {
                // Reading renderer.material gives each renderer its own material instance, so each
                // one is tinted separately. Only RGB is replaced; every material keeps its current
                // alpha.
                renderer.material.color = new Color(color.r, color.g, color.b, renderer.material.color.a);
            }
        }
    }

    /// <summary>
    /// Depth-first, pre-order search: top is tested first, then each child subtree in order. The
    /// first match is returned, so a matching ancestor or an earlier sibling's subtree wins over
    /// later ones. Returns null when nothing matches.
    /// </summary>
    public static Transform FindTransformByName(Transform top, string name) {

        if (top && top.name == name) {
            return top;
        } else {
            foreach (Transform child in top) {

                var go = FindTransformByName(child, name);
                if (go) {
                    return go;

                }
            }
        }

        return null;
    }

    /// <summary>
    /// Starts from child itself, so a transform counts as its own descendant. It climbs the parent
    /// chain and returns false once the root's null parent ends the loop.
    /// </summary>
    public static bool isDescendentOf(Transform child, Transform parent) {
        while (child != null) {

            if (child == parent) {
                return true;
            }

            child = child.parent;
        }
        return false;
    }

    /// <summary>
    /// Same climb, but every ancestor is compared against each entry of parents, so it answers
    /// whether child lies under any of them. The cost is chain depth times array length.
    /// </summary>
    public static bool isDescendentOf(Transform child, Transform[] parents) {
        while (child != null) {

            foreach (var parent in parents) {
                if (child == parent) {
                    return true;
                }
            }

            child = child.parent;
        }
        return false;
    }

    public static bool isDescendentOf(GameObject child, GameObject[] parents) {
        while (child != null) {

            foreach (var parent in parents) {
                if (child == parent) {
                    return true;
                }
            }

            // Steps to the parent's GameObject, or to null at the root, which ends the loop.
            child = child.transform.parent != null ? child.transform.parent.gameObject : null;

        }
        return false;
    }

    /// <summary>
    /// Checks non-decreasing order: only a neighbour pair where the earlier item compares greater
    /// fails, so equal neighbours pass. Empty and single-element arrays return true because the
    /// loop body never runs.
    /// </summary>
    public static bool IsSorted<T>(T[] array, IComparer<T> comparer) {
        for (var i = 0; i < array.Length - 1; i++) {
            if (comparer.Compare(array[i], array[i + 1]) > 0) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// List version of the same pairwise check, with the same result for empty and single-element
    /// lists.
    /// </summary>
    public static bool IsSorted<T>(List<T> array, IComparer<T> comparer) {
        for (var i = 0; i < array.Count - 1; i++) {
            if (comparer.Compare(array[i], array[i + 1]) > 0) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same pre-order search as FindTransformByName but over GameObjects. go is dereferenced
    /// immediately, so it must not be null.
    /// </summary>
    public static GameObject FindGameObjectByName(GameObject go, string name) {
        if (go.name == name) {
            return go;
        }

        foreach (Transform child in go.transform) {
            var foundGo = FindGameObjectByName(child.gameObject, name);

            if (foundGo) {
                return foundGo;
            }
        }

        return null;
    }

    public static Bounds GetRendererBounds(GameObject go) {
        // The default Bounds has zero size at the origin; the first renderer's bounds replace it
        // outright so the origin isn't pulled in. The "nothing collected yet" test is a zero size,
        // so a first renderer with zero-size bounds is later replaced rather than merged. With no
        // active renderers the zero bounds are returned.
        var bounds = new Bounds();

        foreach (Renderer r in go.GetComponentsInChildren(typeof(Renderer))) {
            if (bounds.size == Vector3.zero) {
                bounds = r.bounds;
            } else {
                bounds.Encapsulate(r.bounds);
            }
        }

        return bounds;
    }

    /// <summary>
    /// Gets the mesh bounds of all meshes rendered on a gameobject and it's children.
    /// </summary>
    /// <param name="go"></param>
    /// <returns>The mesh bounds in world space.</returns>
    public static Bounds GetMeshBounds(GameObject go) {
        // Includes inactive children. For each mesh, only the centre of its stored local bounds is
        // moved into world space with TransformPoint; the extents are used as stored, so the
        // transform's scale and rotation don't change the size. Empty and merge handling match
        // GetRendererBounds.
        var bounds = new Bounds(Vector3.zero, Vector3.zero);

        foreach (MeshFilter mf in go.GetComponentsInChildren(typeof(MeshFilter), true)) {
            if(mf.sharedMesh) {
                var transformedBounds = mf.sharedMesh.bounds;
                transformedBounds.center = mf.transform.TransformPoint(mf.sharedMesh.bounds.center);

                if (bounds.size == Vector3.zero) {
                    bounds = transformedBounds;
                } else {
                    bounds.Encapsulate(transformedBounds);
                }
            }
        }

        // Skinned meshes are merged into the same running bounds from their shared mesh's stored
        // bounds, after all MeshFilter meshes.
        foreach (SkinnedMeshRenderer smr in go.GetComponentsInChildren(typeof(SkinnedMeshRenderer), true)) {
            if (smr.sharedMesh) {
                var transformedBounds = smr.sharedMesh.bounds;
                transformedBounds.center = smr.transform.TransformPoint(smr.sharedMesh.bounds.center);

                if (bounds.size == Vector3.zero) {
                    bounds = transformedBounds;
                } else {
                    bounds.Encapsulate(transformedBounds);
                }
            }
        }

        return bounds;
    }

    /// <summary>
    /// Collects shared mesh assets from MeshFilters first, then from SkinnedMeshRenderers,
    /// including inactive children. Null meshes are skipped, and a mesh used by two components
    /// appears twice.
    /// </summary>
    public static List<Mesh> GetSharedMeshes(GameObject go) {
        var list = new List<Mesh>();

        foreach (MeshFilter mf in go.GetComponentsInChildren(typeof(MeshFilter), true)) {
            if (mf.sharedMesh) {
                list.Add(mf.sharedMesh);
            }
        }
        
        foreach (SkinnedMeshRenderer smr in go.GetComponentsInChildren(typeof(SkinnedMeshRenderer), true)) {
            if (smr.sharedMesh) {
                list.Add(smr.sharedMesh);
            }
        }

        return list;
    }

    /// <summary>
    /// Keeps the mesh whose local-bounds volume x*y*z is largest. The strict comparison means the
    /// earlier mesh in GetSharedMeshes order wins ties. A flat mesh with a zero-size axis scores 0,
    /// and the result is null when there are no meshes.
    /// </summary>
    public static Mesh GetLargestMesh(GameObject go) {
        Mesh mesh = null;

        foreach (Mesh curMesh in GetSharedMeshes(go)) {
            if (mesh == null || Volume(curMesh.bounds.size) > Volume(mesh.bounds.size)) {
                mesh = curMesh;
            }
        }

        return mesh;
    }

    /// <summary>
    /// Ranks active renderers by the squared diagonal of their world bounds rather than by volume,
    /// so a long thin renderer can beat a compact one. The first renderer wins ties, and the result
    /// is null when none exist.
    /// </summary>
    public static Renderer GetLargestRenderer(GameObject go) {

        var renderers = go.GetComponentsInChildren(typeof(Renderer));
        Renderer largest = null;

        foreach (Renderer r in renderers) {
            if (largest) {

                if (r.bounds.size.sqrMagnitude > largest.bounds.size.sqrMagnitude) {
                    largest = r;
                }
            } else {
                largest = r;
            }
        }

        return largest;
    }

    public static void SetLayerRecursively(Transform parent, int layer) {
        // Forwarding with true means every object in the subtree takes the new layer.
        Utilities.SetLayerRecursively(parent, layer, true);
    }

    public static void SetLayerRecursively(Transform parent, int layer, bool overwrite) {
        // Turns the flag into a predicate. With overwrite false, only objects still on layer 0
        // (Default) are changed and any other layer is kept; with true, every object is changed.
        Utilities.SetLayerRecursively(parent, layer, (int originalLayer) => overwrite == false ? originalLayer == 0 : true);
    }

    /// <summary>
    /// Recurses depth-first. The predicate sees each object's current layer, and children are
    /// visited whether or not their parent changed. A null parent does nothing.
    /// </summary>
    public static void SetLayerRecursively(Transform parent, int layer, Predicate<int> overwrite) {
        if (parent) {
            if (overwrite(parent.gameObject.layer)) {
                parent.gameObject.layer = layer;
            }

            foreach (Transform child in parent.transform) {
                Utilities.SetLayerRecursively(child, layer, overwrite);
            }
        }
    }

    /// <summary>
    /// Y is the polar axis: zenith is measured from +Y and azimuth from +Z toward +X, both in
    /// radians. E.g. zenith π/2 and azimuth 0 give (0, 0, distance).
    /// </summary>
    public static Vector3 SphericalToVector3(float distance, float zenith, float azimuth) {
        return new Vector3(distance * Mathf.Sin(zenith) * Mathf.Sin(azimuth),
                            distance * Mathf.Cos(zenith),
                            distance * Mathf.Sin(zenith) * Mathf.Cos(azimuth));
    }

    /// <summary>
    /// Uses elevation above the XZ plane instead of a zenith angle, with polar measured from +X
    /// toward +Z. E.g. elevation 0 and polar 0 give (radius, 0, 0).
    /// </summary>
    public static void SphericalToCartesian(float radius, float polar, float elevation, out Vector3 outCart) {
        var a = radius * Mathf.Cos(elevation);
        outCart.x = a * Mathf.Cos(polar);
        outCart.y = radius * Mathf.Sin(elevation);
        outCart.z = a * Mathf.Sin(polar);
    }

    /// <summary>
    /// Unit vector on the XZ plane: 0 rad points along +Z and π/2 along +X, the same azimuth
    /// convention as SphericalToVector3.
    /// </summary>
    public static Vector3 RadToVector3(float rad) {
        return new Vector3(Mathf.Sin(rad), 0, Mathf.Cos(rad));
    }

    /// <summary>
    /// Maps 2D y onto 3D z with height 0; Vector3ToVector2 below does the reverse and drops y.
    /// </summary>
    public static Vector3 Vector2ToVector3(Vector2 vector2D) {
        return new Vector3(vector2D.x, 0, vector2D.y);
    }

    public static Vector2 Vector3ToVector2(Vector3 vector3D) {
        return new Vector2(vector3D.x, vector3D.z);
    }

    /// <summary>
    /// Component-wise Mathf.Lerp, which clamps ratio to 0..1, so the result never goes past either
    /// end.
    /// </summary>
    public static Vector3 Lerp(Vector3 v1, Vector3 v2, float ratio) {
        return new Vector3(Mathf.Lerp(v1.x, v2.x, ratio), Mathf.Lerp(v1.y, v2.y, ratio), Mathf.Lerp(v1.z, v2.z, ratio));
    }

    /// <summary>
    /// Calculate the angle (in degrees) between two transforms, where a negative angle means that the second transform is to the left of the first and
    /// a positive angle means that it's on the right. 0 degrees means that it lies perfectly in line with the first.
    /// </summary>
    /// <param name="first"></param>
    /// <param name="second"></param>
    /// <returns></returns>
    public static float AngleBetween(Transform first, Transform second) {
        var result = 0.0f;
        // Vector3.Angle gives an unsigned 0..180; the sign comes from the Y of the cross product,
        // which assumes Y is up. E.g. forward +Z with the target along +X: cross = (0, 1, 0), y is
        // positive, so the result is +90.
        var delta = second.position - first.position;

        result = Vector3.Angle(first.forward, delta);
        result *= Vector3.Cross(first.forward, delta).y < 0 ? -1 : 1;

        return result;
    }

    /// <summary>
    /// Calculate the angle (in degrees) between two vectors, where a negative angle means that the second transform is to the left of the first and
    /// a positive angle means that it's on the right. 0 degrees means that it lies perfectly in line with the first.
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <returns></returns>
    public static float AngleBetween(Vector3 from, Vector3 to) {
        var result = 0.0f;

        result = Vector3.Angle(from, to);
        // When from and to are parallel or opposite the cross product's y is 0, so the sign stays
        // positive and a reversed direction gives +180.
        result *= Vector3.Cross(from, to).y < 0 ? -1 : 1;

        return result;
    }

    /// <summary>
    /// Calculates where the point lies on a line segment. Returns 0 is the point is equal to the starting point and 1 if it's equal to the end point
    /// </summary>
    /// <param name="point"></param>
    /// <param name="lineStart"></param>
    /// <param name="lineEnd"></param>
    /// <returns></returns>
    public static float PointLinePosition(Vector3 point, Vector3 lineStart, Vector3 lineEnd) {
        // A zero-length segment would make the division below divide by zero, so 0 is returned
        // instead.
        if(lineStart == lineEnd) {
            return 0.0f;
        }

        var vectorOne = point - lineStart;
        var vectorTwo = lineEnd - lineStart;

        // Dot product over squared length gives the parameter along the segment, and it isn't
        // clamped. E.g. start (0,0,0), end (2,0,0) and point (3,5,0) give 6 / 4 = 1.5, beyond the
        // end.
        var result = Vector3.Dot(vectorOne, vectorTwo) / vectorTwo.sqrMagnitude;

        return result;
    }

    public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxRadianDelta, out bool done) {
        // Only the forward directions of the two rotations are used. The forward of from is turned
        // toward the forward of to by at most maxRadianDelta radians, and a rotation is rebuilt
        // with world up, so any roll in either input is lost.
        var fromMat = Matrix4x4.TRS(Vector3.zero, from, Vector3.one);
        var fromVec = fromMat.MultiplyVector(Vector3.forward);

        var toMat = Matrix4x4.TRS(Vector3.zero, to, Vector3.one);
        var toVec = toMat.MultiplyVector(Vector3.forward);

        Vector3 v3;
        v3 = Vector3.RotateTowards(fromVec, toVec, maxRadianDelta, 1.0f);

        // Unity's Vector3 == allows a tiny tolerance, so done turns true once this step has
        // reached the target direction.
        if(v3 == toVec) {
            done = true;
        } else {
            done = false;
        }

        return Quaternion.LookRotation(v3, Vector3.up);
    }

    /// <summary>
    /// Only the text after the last underscore is treated as a counter. E.g. "Box_3" gives "Box_4",
    /// while "Box" and "Box_a" give "Box_1" and "Box_a_1". The counter is parsed as a float, so
    /// "Box_1.5" gives "Box_2.5".
    /// </summary>
    public static string IncrementName(string name) {
        var parts = name.Split('_');

        if (parts.Length > 1) {

            var numberSection = parts[parts.Length - 1];
            var number = 1.0f;

            if (float.TryParse(numberSection, out number)) {
                number += 1.0f;
            } else {
                return name + "_1";
            }

            return name.Substring(0, name.Length - numberSection.Length) + number;
        } else {
            return name + "_1";
        }
    }

    /// <summary>
    /// Strips the folders with GetFileNameWithExtension, then everything from the last dot. E.g.
    /// "a/b/c.tar.gz" gives "c.tar", and a name without a dot is returned whole.
    /// </summary>
    public static string GetFilename(string path) {
        path = GetFileNameWithExtension(path);
        if (path.LastIndexOf(".") != -1) {
            path = path.Substring(0, path.LastIndexOf("."));
        }

        return path;
    }

    public static string GetFileNameWithExtension(string path) {
        // Backslashes become slashes first so either separator works. With no separator
        // LastIndexOf is -1, the substring starts at 0, and the whole string comes back.
        path = path.Replace("\\", "/");
        path = path.Substring(path.LastIndexOf("/") + 1, path.Length - path.LastIndexOf("/") - 1);

        return path;
    }

    /// <summary>
    /// Strings are immutable, so this wraps the ref overload on a local copy and returns the
    /// trimmed result.
    /// </summary>
    public static string Prune(string s) {
        Utilities.Prune(ref s);
        return s;
    }

    public static void Prune(ref string s) {
        // Like Trim, but it also strips \r and \n, one character at a time from the front and then
        // the back. The empty-string checks stop s[0] from indexing an empty string.
        while (s != string.Empty && (s[0] == '\t' || s[0] == ' ' || s[0] == '\r' || s[0] == '\n')) {
            s = s.Remove(0, 1);
        }
        while (s != string.Empty && (s[s.Length - 1] == '\t' || s[s.Length - 1] == ' ' || s[s.Length - 1] == '\r' || s[s.Length - 1] == '\n')) {
            s = s.Remove(s.Length - 1, 1);
        }
    }

    public static string RemoveIlligalFilenameCharacters(string filename) {
        // Each listed character is removed wherever it appears, in a single pass. Everything not
        // listed, such as spaces, stays.
        var invalidStrings = new string[] { "#", "%", "&", "{", "}", @"\", "<", ">", "*", "?", "/", "$", "!", "'", "\"", ":", "@", "+", "`", "|", "=" };

        foreach (var line in invalidStrings) {
            filename = filename.Replace(line, string.Empty);
        }


        return filename;
    }

    public static string RemoveInvalidStrings(string line, string[] invalidStrings) {
        var oldLine = line;
        // Repeats the replacement pass until a pass changes nothing, because a removal can join
        // the pieces around it into a new match. E.g. removing "ab" from "aabb" gives "ab" on the
        // first pass and "" on the second.
        do {
            oldLine = line;

            foreach (var invalidString in invalidStrings) {
                line = line.Replace(invalidString, string.Empty);
            }
        } while (oldLine != line);

        return line;
    }

    public static string RemoveLeadingZeros(string s) {
        // Removes every leading '0', so "007" gives "7" and "0" or "000" give an empty string.
        while (s.Length > 0 && s[0] == '0') {
            s = s.Remove(0, 1);
        }

        return s;
    }

    public static string ToCommaSeperatedList(List<string> list) {
        var result = string.Empty;

        // Joins with commas and no spaces, then the trailing comma is cut. E.g. [a, b] gives
        // "a,b", and an empty list gives an empty string.
        foreach (var line in list) {
            result += line + ",";
        }

        if (result != string.Empty) {
            result = result.Remove(result.Length - 1);
        }

        return result;
    }

    /// <summary>
    /// Converts a location in a text file to what line that location is on
    /// </summary>
    /// <param name="text"></param>
    /// <param name="location"></param>
    /// <returns></returns>
    public static int LocationToLine(string text, int location) {
        var lines = text.Split('\n');
        var currentLine = 0;
        var currentLocation = 0;

        foreach (var line in lines) {
            currentLine++;
            currentLocation += line.Length + 1; //+1 because we split at \n which takes up one character

            if (currentLocation >= location) {
                return currentLine;
            }
        }

        // Reached only when location exceeds the text length plus one, since the last line is
        // counted with a newline it does not have.
        Debug.LogWarning(string.Format("Location {0} is larger then text length ({1})", location, text.Length));
        return -1;
    }

    public static Rect Clamp(Rect original, Rect bounds) {
        // Moves the rect and never resizes it: the left and top edges are pushed inside first,
        // then the right and bottom ones. E.g. bounds 0..100 with x 90 and width 20 gives x 80. A
        // rect wider than bounds ends with its right edge aligned, sticking out on the left.
        if (original.x < bounds.x) {
            original.x = bounds.x;
        }

        if (original.y < bounds.y) {
            original.y = bounds.y;
        }

        if (original.x + original.width > bounds.x + bounds.width) {
            original.x = bounds.x + bounds.width - original.width;
        }

        if (original.y + original.height > bounds.y + bounds.height) {
            original.y = bounds.y + bounds.height - original.height;
        }


        return original;
    }

    public static Rect Shrink(Rect original, float x, float y) {
        // Insets by x on both the left and right and by y on both the top and bottom, so the width
        // shrinks by 2x. Negative values grow the rect.
        return ModifyRect(original, x, y, -2 * x, -2 * y);
    }

    public static Rect Scale(Rect original, float scale) {
        // Scales from the top-left corner, since keepCenter is false.
        return Utilities.Scale(original, scale, false);
    }

    public static Rect Scale(Rect original, float scale, bool keepCenter) {
        return Utilities.Scale(original, scale, scale, keepCenter);
    }

    public static Rect Scale(Rect original, float scaleWidth, float scaleHeight, bool center) {
        // Growth is the scaled size minus the current size. When center is set, the position moves
        // back by half of it so the centre stays put. E.g. width 100 at x 0 with scale 1.5 gives
        // width 150 at x -25.
        var dWidth = original.width * scaleWidth - original.width;
        var dHeight = original.height * scaleHeight - original.height;

        original.width += dWidth;
        original.height += dHeight;

        if (center) {
            original.x -= dWidth / 2;
            original.y -= dHeight / 2;
        }

        return original;
    }

    public static Rect ModifyRect(Rect original, float x, float y, float width, float height) {
        // Adds each offset to the matching field, so the width and height arguments are deltas,
        // not new sizes.
        return new Rect(original.x + x, original.y + y, original.width + width, original.height + height);
    }

    public static bool RectContainsPoint(Rect r, Vector2 p) {
        // Left and top edges are inclusive, right and bottom exclusive, so two rects sharing an
        // edge never both contain a point on it. A rect with zero or negative size contains
        // nothing.
        return r.x <= p.x && r.y <= p.y && r.x + r.width > p.x && r.y + r.height > p.y;
    }

    public static float Volume(Vector3 size) {
        // Product of the three axes, so any flat axis gives 0.
        return size.x * size.y * size.z;
    }

    public static Color VectorToColor(Vector4 v) {
        return Utilities.VectorToColor(v, false);
    }

    public static Color VectorToColor(Vector4 v, bool alpha) {
        // Unless alpha is true, w is ignored and the colour is fully opaque.
        return new Color(v.x, v.y, v.z, alpha == false ? 1.0f : v.w);
    }

    public static bool IsEqual(Resolution r1, Resolution r2) {
        // Compares width, height and refresh rate together, so the same size at a different rate
        // counts as different.
        return r1.width == r2.width && r1.height == r2.height && r1.refreshRate == r2.refreshRate;
    }

    public static bool GetKeyboardInput(ref string s, int maxLength) {
        return Utilities.GetKeyboardInput(ref s, maxLength, false);
    }

    public static bool GetKeyboardInput(ref string s, int maxLength, bool deleteFromFront) {

        // Input.inputString holds the characters typed since the last frame. The method returns
        // true whenever that string is non-empty, even if every character was filtered out.
        if (Input.inputString != string.Empty) {
            var keyboardInput = Input.inputString;
            for (int i = 0; i < keyboardInput.Length; i++) {
                var c = keyboardInput[i];
                switch (c) {
                    // Characters that are unsafe in file names, plus comma, dot and semicolon, are
                    // skipped.
                    case '?':
                    case '<':
                    case '>':
                    case '/':
                    case ':':
                    case '|':
                    case '\\':
                    case '*':
                    case ',':
                    case '.':
                    case ';':
                        continue;
                }

                switch (c) {
                    // Newline, escape (27) and the double quote are skipped.
                    case '\n':
                    case (char)27:
                    case '"':
                        continue;
                }

                switch (c) {
                    case (char)8: //backspace
                        // Backspace removes the last character and never goes below an empty
                        // string.
                        if (s.Length > 0) {
                            s = s.Substring(0, s.Length - 1);
                        }
                        continue;
                }

                // Below maxLength the character is appended. When full it is dropped, unless
                // deleteFromFront is set, in which case the oldest character goes so the text
                // scrolls. E.g. maxLength 3: "abc" plus 'd' gives "bcd".
                if (s.Length < maxLength) {
                    s += c;
                } else if (deleteFromFront) {
                    s = s.Substring(1, s.Length - 1) + c;
                }
            }

            return true;
        }

        return false;
    }

    public static bool InMenu() {
        // True only when the loaded scene's name exactly matches one of these names; the
        // comparison is case-sensitive.
        return (Application.loadedLevelName == "Initialize" ||
                Application.loadedLevelName == "Intro" ||
                Application.loadedLevelName == "License" ||
                Application.loadedLevelName == "Menu" ||
                Application.loadedLevelName == "ProfileSelection" ||
                Application.loadedLevelName == "Credits");
    }

    public static string FormatResolution(Resolution r) {
        // E.g. 1920, 1080 and 60 give "1920x1080 (60Hz)"; a refresh rate of 0 or less prints
        // question marks instead of the number.
        return r.width + "x" + r.height + (r.refreshRate <= 0 ? " (??" : " (" + r.refreshRate) + "Hz)";
    }

    public static T GetRandomObject<T>(T[] list) where T : class,IProbabilityObject {
        // Weighted pick: it sums the weights of non-null entries, draws x, then walks the array
        // adding weights and returns the first entry whose running total reaches x.
        var totalProbability = 0f;

        foreach (var i in list) {
            var a = i;
            if (a != null) {
                totalProbability += a.GetProbability();
            }
        }

        // With a total of 1 or less, x comes from Random.value in 0..1, so a total under 1 can
        // leave x above every running total and default(T) is returned. E.g. weights 0.2 and 0.3
        // with x = 0.6 give null. With weights 2 and 3, x = 2.5 picks the second entry.
        var x = totalProbability > 1.0f ? UnityEngine.Random.Range(0.0f, totalProbability) : UnityEngine.Random.value;

        var total = 0f;

        foreach (var i in list) {
            var a = i;
            if (a != null) {
                total += a.GetProbability();

                if (x <= total) {
                    return a as T;
                }
            }
        }

        return default(T);
    }

    public static string FormatTime(int segments, int segmentLength) {
        // Total seconds is segments times segmentLength. E.g. 25 segments of 5 give 125 seconds,
        // shown as "02:05". Minutes aren't capped at 59.
        var seconds = (segments * segmentLength) % 60;

        return Mathf.Floor((segments * segmentLength) / 60).ToString("00") + ":" + seconds.ToString("00");
    }

    public static string RemoveWhiteSpaces(string text) {
        // Drops every character that char.IsWhiteSpace accepts, anywhere in the text, including
        // newlines and tabs.
        var newText = new StringBuilder(text.Length);

        foreach (var i in text) {
            if (!char.IsWhiteSpace(i)) {
                newText.Append(i);
            }
        }

        return newText.ToString();
    }

    public static bool isWebPlayer {
        get {
            return (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer);
        }
    }

    public static bool isStandalone {
        get {
            // Counts the macOS and Windows editors as standalone as well as the two players; no
            // other platform returns true.
            return (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor);
        }
    }

    public static string ReadUserId() {
        string id, productId;
        // Each call reads the URL again; ReadProductId below does the same for the other value.
        ReadUserIdAndProductId(out id, out productId);
        return id;
    }

    public static string ReadProductId() {
        string id, productId;
        ReadUserIdAndProductId(out id, out productId);
        return productId;
    }

    static void ReadUserIdAndProductId(out string userId, out string productId) {
        // Outside the web player the URL is empty, so nothing matches and both outputs are empty.
        var url = isWebPlayer ? Application.absoluteURL : string.Empty;
        const RegexOptions opts = RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.CultureInvariant;
        // The greedy .* skips to the last '?' in the URL. After that, each pair is either uid=,
        // pid= or some other pair that is consumed and ignored. Pattern whitespace is ignored,
        // keys match in any case, and only the named groups capture. E.g. "...?a=1&uid=42&pid=7"
        // gives "42" and "7". If a key repeats, Group.Value holds the last capture.
        MatchCollection matchCollection = new Regex(@".*\? ( (uid=(?<uid>[^&\s]*)&?) | (pid=(?<pid>[^&\s]*)&?) | ([^&]*&?) )*", opts).Matches(url);
        userId = matchCollection.Count == 0 || !matchCollection[0].Groups["uid"].Success ? string.Empty : matchCollection[0].Groups["uid"].Value;
        productId = matchCollection.Count == 0 || !matchCollection[0].Groups["pid"].Success ? string.Empty : matchCollection[0].Groups["pid"].Value;
    }

    public static int StringDistance(string s, string t) {
        var n = s.Length;
        var m = t.Length;
        // Edit distance: d[i, j] is the cost of turning the first i characters of s into the first
        // j of t, with insert, delete and substitute each costing 1. E.g. "kitten" to "sitting" is
        // 3.
        var d = new int[n + 1, m + 1];

        // Step 1
        if (n == 0)
            return m;

        // An empty string needs one insertion or deletion per character of the other string, so
        // the length of the other is returned directly.
        if (m == 0)
            return n;

        // Step 2
        for (var i = 0; i <= n; d[i, 0] = i++)
            ;

        // These loops have empty bodies and do their work in the increment clause. Together with
        // the one above, they fill row 0 and column 0 with 0, 1, 2 and so on, the cost of building
        // a prefix from nothing.
        for (var j = 0; j <= m; d[0, j] = j++)
            ;

        // Step 3
        for (var i = 1; i <= n; i++) {
            //Step 4
            for (var j = 1; j <= m; j++) {
                // Step 5
                var cost = (t[j - 1] == s[i - 1]) ? 0 : 1;

                // Step 6
                d[i, j] = Mathf.Min(Mathf.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + cost);
            }
        }
        // Step 7
        return d[n, m];
    }

    public static Rect NearClipPlaneDimensions(Camera cam) {
        var dim = new Rect();
        //get distance to camera
        var z = cam.nearClipPlane;

        // Unity's fieldOfView is the vertical angle, so half of it converted to radians gives the
        // half-height at the near plane as tan(half) × near. The width comes from the pixel
        // aspect. E.g. fov 90, near 1 and 1920x1080 give half-extents 1 and about 1.78.
        var rad = cam.fieldOfView * .5f;
        rad *= Mathf.Deg2Rad;

        // Find our vertical size
        var vertical = Mathf.Tan(rad) * z;

        // Calculate our horizontal size based on our aspect ratio
        var horizontal = vertical / cam.pixelHeight * cam.pixelWidth;

        // The rect is centred on the view axis, spanning from -horizontal to +horizontal and from
        // -vertical to +vertical in camera units.
        dim.xMin = -horizontal;
        dim.xMax = horizontal;
        dim.yMin = -vertical;
        dim.yMax = vertical;
        return dim;
    }

    public static Vector3 SwitchCoordinateSystem(Vector3 Input) {
        // Swaps Y and Z, which converts between Y-up and Z-up coordinates; applying it twice gives
        // back the original.
        return new Vector3(Input.x, Input.z, Input.y);
    }

    public static List<T> ShuffleList<T>(List<T> input) {
        var r = new System.Random();

        // Fisher–Yates in place: each step swaps the last unshuffled slot, i-1, with a random slot
        // from 0 to i-1, since Next(i) excludes i. The list given is the list returned.
        for (var i = input.Count; i > 1; i--) {
            var j = r.Next(i);
            var tmp = input[i - 1];
            input[i - 1] = input[j];
            input[j] = tmp;
        }

        return input;
    }

    public static T[] ShuffleArray<T>(T[] input) {
        var r = new System.Random();

        // Same in-place shuffle for arrays; the caller's array is changed and returned.
        for (var i = input.Length; i > 1; i--) {
            var j = r.Next(i);
            var tmp = input[i - 1];
            input[i - 1] = input[j];
            input[j] = tmp;
        }

        return input;
    }

    public static Color HSL2Color(float hue, float satuation, float lightness) {
        return Utilities.HSL2Color(hue, satuation, lightness, 1.0f);
    }

    public static Color HSL2Color(float hue, float satuation, float lightness, float alpha) {
        // Hue wraps into 0..360 (e.g. -30 becomes 330), and the other three values clamp to 0..1.
        hue = Mathf.Repeat(hue, 360.0f);
        satuation = Mathf.Clamp01(satuation);
        lightness = Mathf.Clamp01(lightness);
        alpha = Mathf.Clamp01(alpha);

        // q and p are the highest and lowest channel levels for this lightness and saturation.
        // E.g. lightness 0.5 and saturation 1 give q = 1 and p = 0.
        var q = lightness < 0.5f ? lightness * (1.0f + satuation) : lightness + satuation - lightness * satuation;
        var p = 2.0f * lightness - q;

        // Each channel samples the same ramp at the hue shifted by +1/3 for red, 0 for green and
        // -1/3 for blue, wrapped into 0..1. E.g. hue 0 gives tR = 1/3, so q = 1, and tG = 0 and tB
        // = 2/3, both of which give p = 0, producing pure red.
        var hk = hue / 360.0f;
        var tR = Mathf.Repeat(hk + (1.0f / 3.0f), 1.0f);
        var tG = Mathf.Repeat(hk, 1.0f);
        var tB = Mathf.Repeat(hk - (1.0f / 3.0f), 1.0f);

        var r = ComputeColorComponent(q, p, tR);
        var g = ComputeColorComponent(q, p, tG);
        var b = ComputeColorComponent(q, p, tB);

        return new Color(r, g, b, alpha);
    }

    /// <summary>
    /// Piecewise ramp: it rises from p to q over 0..1/6, holds q until 1/2, falls back to p by 2/3,
    /// then stays at p.
    /// </summary>
    static float ComputeColorComponent(float q, float p, float tC) {
        if (tC < (1.0f / 6.0f))

            return p + (q - p) * 6.0f * tC;

        else if (tC < 0.5f)

            return q;

        else if (tC < (2.0f / 3.0f))

            return p + (q - p) * 6.0f * ((2.0f / 3.0f) - tC);

        else

            return p;
    }

    public static Color HSV2Color(float hue, float satuation, float value) {
        return Utilities.HSV2Color(hue, satuation, value, 1.0f);
    }

    public static Color HSV2Color(float hue, float satuation, float value, float alpha) {
        // Hue in degrees picks one of six 60° sectors, and f is the fraction through that sector.
        // p, q and t are the flat, falling and rising channels. E.g. hue 90 with s and v at 1
        // gives hi 1, f 0.5 and q 0.5, so the result is (0.5, 1, 0). Hue 360 wraps to sector 0.
        var hi = (int)(Mathf.Floor(hue / 60.0f) % 6);
        var f = hue / 60.0f - Mathf.Floor(hue / 60.0f);

        var p = value * (1.0f - satuation);
        var q = value * (1.0f - f * satuation);
        var t = value * (1.0f - (1.0f - f) * satuation);

        Color result;

        switch (hi) {
            case 0:
                result = new Color(value, t, p, alpha);
                break;
            case 1:
                result = new Color(q, value, p, alpha);
                break;
            case 2:
                result = new Color(p, value, t, alpha);
                break;
            case 3:
                result = new Color(p, q, value, alpha);
                break;
            case 4:
                result = new Color(t, p, value, alpha);
                break;
            case 5:
                result = new Color(value, p, q, alpha);
                break;
            default:
                // A negative hue gives a negative hi, because % keeps the sign of the dividend,
                // and it lands here as white.
                Debug.LogWarning(string.Format("Invalid hue Index {0}", hi));
                result = Color.white;
                break;
        }

        return result;
    }

    public static Vector3 CenterChildren(Transform transform) {
        // Picks the child nearest the parent's world position as the reference, with the first
        // child winning ties. That point is then subtracted from every child's world position, so
        // the chosen child ends at the world origin and the others keep their offsets from it.
        // With no children, nothing moves and zero is returned.
        var averageCenter = Vector3.zero;

        var first = true;
        foreach (Transform child in transform) {
            if (first) {
                first = false;
                averageCenter = child.position;
            } else {
                if ((transform.position - child.position).sqrMagnitude < (transform.position - averageCenter).sqrMagnitude) {
                    averageCenter = child.position;
                }
            }
        }

        foreach (Transform child in transform) {
            child.position -= averageCenter;
        }

        return averageCenter;
    }

    public static bool IsWithinRange(this int entry, float x, float y) {
        // Extension on int: true when entry lies between x and y in either order, with the lower
        // bound inclusive and the upper exclusive. E.g. 5 with (10, 5) or (5, 10) is true, 10 with
        // (5, 10) is false, and x equal to y is always false.
        return (entry < x && entry >= y) || (entry >= x && entry < y);
    }

    public static Vector3 Multiply(Vector3 v1, Vector3 v2) {
        // Component-wise product, not a dot or cross product.
        return new Vector3(v1.x * v2.x, v1.y * v2.y, v1.z * v2.z);
    }

    public static Quaternion QuaternionFromMatrix(Matrix4x4 matrix) {
        // Rebuilds the rotation from the matrix's third column (forward) and second column (up).
        // LookRotation normalises both, so uniform scale in the matrix doesn't affect the result.
        return Quaternion.LookRotation(matrix.GetColumn(2), matrix.GetColumn(1));
    }

    public static Vector3 TranslationFromMatrix(Matrix4x4 matrix) {
        // The fourth column holds the translation; converting the Vector4 to Vector3 drops w.
        return matrix.GetColumn(3);
    }

    public static bool XorMultiple(params bool[] values) {
        // True only when exactly one value is true. E.g. (true, true, true) gives false here,
        // while chaining ^ would give true. No arguments give false.
        var sum = 0;
        Array.ForEach(values, x => sum += Convert.ToInt32(x));
        return sum == 1;
    }

    public static bool LinePlaneIntersection(out Vector3 intersectionPoint, Vector3 linePoint, Vector3 lineVec, Vector3 planePoint, Vector3 planeNormal) {
        intersectionPoint = Vector3.zero;
        float distance;

        // Solves linePoint + t × lineVec on the plane with t = dot(planePoint - linePoint, n) /
        // dot(lineVec, n). The line is infinite, so t can be negative. E.g. from (0,5,0) along
        // (0,-1,0) to the plane y = 0 with normal up: t = -5 / -1 = 5, giving (0,0,0).
        var numerator = Vector3.Dot(planePoint - linePoint, planeNormal);
        var denumerator = Vector3.Dot(lineVec, planeNormal);

        // A direction parallel to the plane makes the denominator 0; then false is returned and
        // intersectionPoint stays zero.
        if (denumerator != 0) {
            distance = numerator / denumerator;
            var dVec = lineVec * distance;
            intersectionPoint = linePoint + dVec;

            return true;
        } else {
            return false;
        }
    }

    public static int RaycastToSphere(Vector3 origin, Vector3 spherePosition, float sphereScale, bool onlyCastToFacing, out int numRaysCast) {
        // A temporary primitive sphere supplies the vertices to aim at. It goes on layer 2 (Ignore
        // Raycast), which the rays exclude, so it never blocks them. Destroy is deferred to the
        // end of the frame.
        var sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        sphere.transform.localScale = new Vector3(sphereScale, sphereScale, sphereScale);
        sphere.transform.position = spherePosition;
        sphere.layer = 2;

        var hitCount = RaycastToSphere(origin, sphere, onlyCastToFacing, out numRaysCast);

        GameObject.Destroy(sphere);
        return hitCount;
    }

    public static int RaycastToSphere(Vector3 origin, GameObject sphere, bool onlyCastToFacing, out int numRaysCast) {
        var hitCount = 0;
        numRaysCast = 0;
        // Only localScale.x is read, and the transform's rotation is not applied to the vertices.
        // The sphere is moved to layer 2 so the mask below skips it.
        var sphereScale = sphere.transform.localScale.x;

        sphere.layer = 2;
        var vertices = sphere.GetComponent<MeshFilter>().sharedMesh.vertices;


        for (var i = 0; i < vertices.Length; i++) {
            //vertices of a sphere of scale 1 are equal to a vector with 1 length
            //so that length is the normal as well.
            var currentTargetVertex = sphere.transform.position + (vertices[i] * sphereScale);

            // With onlyCastToFacing set, a vertex is tested only when its outward direction points
            // back against the ray, meaning the side facing origin. Otherwise every vertex is
            // tested.
            if (Vector3.Dot(vertices[i], currentTargetVertex - origin) < 0 || onlyCastToFacing == false) {

                var tmpRay = new Ray(origin, currentTargetVertex - origin);
                var maxDist = Vector3.Distance(origin, currentTargetVertex);
                // The mask is every layer except Ignore Raycast, which the sphere was just put on.
                var layerMask = Physics.IgnoreRaycastLayer;
                layerMask = ~layerMask;

                numRaysCast++;

                RaycastHit info;
                // maxDist stops the ray at the vertex, so only objects between origin and the
                // vertex can block it. A blocked ray is skipped, and a clear one adds 1 to the
                // count.
                if (Physics.Raycast(tmpRay, out info, maxDist, layerMask)) {
                    continue;
                }

                hitCount++;
            }
        }

        return hitCount;
    }

    public static float RaycastToSphereWithPercentageDropoff(Vector3 origin, GameObject sphere, float scoreCutoffDistance, bool onlyCastToFacing, out int numRaysCast) {
        float hitPercentage = 0;
        numRaysCast = 0;
        // Same ray sampling, but the return value is a summed score, not a fraction of
        // numRaysCast.
        var sphereScale = sphere.transform.localScale.x;

        sphere.layer = 2;
        var vertices = sphere.GetComponent<MeshFilter>().sharedMesh.vertices;

        for (var i = 0; i < vertices.Length; i++) {
            //vertices of a sphere of scale 1 are equal to a vector with 1 length
            //so that length is the normal as well.
            var currentTargetVertex = sphere.transform.position + (vertices[i] * sphereScale);

            if (Vector3.Dot(vertices[i], currentTargetVertex - origin) < 0 || onlyCastToFacing == false) {

                var tmpRay = new Ray(origin, currentTargetVertex - origin);
                var maxDist = Vector3.Distance(origin, currentTargetVertex);
                var layerMask = Physics.IgnoreRaycastLayer;
                layerMask = ~layerMask;

                numRaysCast++;

                RaycastHit info;
                // A blocked ray still earns credit when the hit lies within scoreCutoffDistance of
                // the vertex, falling off linearly: 1 - dist / cutoff. E.g. cutoff 2 and a hit 0.5
                // from the vertex add 0.75. A clear ray adds 1.
                if (Physics.Raycast(tmpRay, out info, maxDist, layerMask)) {
                    var distToVertex = Vector3.Distance(info.point, currentTargetVertex);
                    if (distToVertex < scoreCutoffDistance) {
                        hitPercentage += 1 - (distToVertex / scoreCutoffDistance);
                    }
                }
                else {
                    hitPercentage++;
                }
            }
        }

        return hitPercentage;
    }

    public static bool PositionInsideTolerance(Vector3 position, Vector3 target, float tolerance) {
        // Strictly less than, so a distance exactly equal to tolerance counts as outside.
        return (position - target).magnitude < tolerance;
    }

    public static Vector3 ClosestPointOnLineSegment(Vector3 lineStart, Vector3 lineEnd, Vector3 point) {
        Vector3 lineDirection = lineEnd - lineStart;
        Vector3 ptVector = point - lineStart;

        // Projects onto the segment direction, then clamps: a backward projection becomes the
        // start, and one longer than the segment becomes the end. E.g. segment (0,0,0)–(2,0,0)
        // with point (3,1,0) projects to (3,0,0), which is clamped to (2,0,0).
        Vector3 projVector = Vector3.Project(ptVector, lineDirection);

        if (Vector3.Dot(lineDirection, projVector) < 0) {
            projVector = Vector3.zero;
        } 
        else if (projVector.magnitude > lineDirection.magnitude) {
            projVector = lineDirection;
        }

        return lineStart + projVector;
    }

    public static Vector3 ClosestPointOnLine(Vector3 linePositionOne, Vector3 linePositionTwo, Vector3 point) {
        Vector3 lineDirection = linePositionTwo - linePositionOne;
        Vector3 ptVector = point - linePositionOne;

        // Same projection without clamping, so the result can lie anywhere on the infinite line
        // through the two points.
        Vector3 projVector = Vector3.Project(ptVector, lineDirection);

        return linePositionOne + projVector;
    }

    public static string GetLanguageCode(string localizationLanguageName)
    {
        // Only "English" is mapped; any other name is logged and also gives "en".
        switch (localizationLanguageName)
        {
            case "English": return "en";
            default:
                Debug.Log("Unhandled language -> " + localizationLanguageName);
                return "en";
        }
    }

    public static DateTime ConvertToDateTime(string s) {
        DateTime dt;
        // Parses with the current culture. On failure it logs an error and returns the current UTC
        // time.
        if(DateTime.TryParse(s, out dt)) {
            return dt;
        }

        Debug.LogError("Failed parsing " + s);
        return DateTime.UtcNow;
    }

    public static string ConvertToString(System.TimeSpan ts) {
        // Fills the localised template with days, hours and minutes as arguments 0, 1 and 2;
        // seconds are never passed.
        return string.Format(Local.STR["SchoolCompetitionTimerLabel"], ts.Days, ts.Hours, ts.Minutes);
    }

    /*
    * Function creates an MD5 string that is used for validating a score.
    * It takes the score as an int, schoolcode as a string and hashes them along with a secret string called salt using MD5CryptoServiceProvider.
    * The hash then gets padded to be 32 chars long.
    */
    public static string Md5Sum(int score, string schoolCode) {
        var encoding = new UTF8Encoding();
        // The input is the score's decimal text, then schoolCode, then salt, with no separator.
        // E.g. score 12 with code "3A" and score 123 with code "A" hash the same bytes.
        var inputBytes = encoding.GetBytes(score + schoolCode + salt);
        
        var md5 = new MD5CryptoServiceProvider();
        
        var hashBytes = md5.ComputeHash(inputBytes);

        var result = string.Empty;
        
        for (var i = 0; i < hashBytes.Length; i++) {

            // Each byte becomes lowercase hex padded to two digits, e.g. 0x0A gives "0a" rather
            // than "a". Sixteen bytes already make 32 characters, so the final PadLeft leaves the
            // length unchanged.
            result += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');

        }

        return result.PadLeft(32, '0');

    }

}
