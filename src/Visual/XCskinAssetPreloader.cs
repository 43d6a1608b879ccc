/*
 * Collects Godot resource paths in a case-insensitive set, dropping blank paths and duplicates.
 * PreloadAll loads each one with CacheMode.Reuse; a path that throws is logged and the loop moves
 * on to the next.
 */
using System;
using System.Collections.Generic;
using Godot;
using MegaCrit.Sts2.Core.Logging;

namespace ChaosMod.Mechanics.Visual;

public static class XCskinAssetPreloader
{
    private static readonly HashSet<string> _extra = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    public static void RegisterExtra(string resPath)
    {
        if (string.IsNullOrWhiteSpace(resPath))
        {
            return;
        }

        _extra.Add(resPath);
    }

    public static void RegisterExtras(IEnumerable<string> resPaths)
    {
        foreach (string path in resPaths)
        {
            RegisterExtra(path);
        }
    }

    public static void PreloadAll()
    {
        foreach (string path in _extra)
        {
            try
            {
                // The returned resource is discarded; the call is made only so the resource is
                // loaded through the cache.
                ResourceLoader.Load<Resource>(path, null, ResourceLoader.CacheMode.Reuse);
            }
            catch (Exception ex)
            {
                Log.Warn("[XCskin_skin00] Preload failed: " + path + " ex=" + ex.Message);
            }
        }
    }
}
