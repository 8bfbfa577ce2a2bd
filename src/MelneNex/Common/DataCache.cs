using System;
using System.IO;
using System.Web;
using System.Web.Caching;

namespace MelneNex.Common
{
    /// <summary>The application cache (HttpRuntime.Cache).</summary>
    public static class DataCache
    {
        /// <summary>Pass as SetCacheSecond's sliding expiration to expire at a fixed time.</summary>
        public static TimeSpan NoSlidingExpiration
        {
            get { return Cache.NoSlidingExpiration; }
        }

        /// <summary>The file whose change drops the cached shop settings (created when missing).</summary>
        public static string shopconfigfile
        {
            get { return DependencyFile("~/App_Data/shopconfig.txt"); }
        }

        /// <summary>The file whose change drops the cached site settings (created when missing).</summary>
        public static string siteconfigfile
        {
            get { return DependencyFile("~/App_Data/siteconfig.txt"); }
        }

        private static string DependencyFile(string sitePath)
        {
            string file = Fetch.GetTruePath(sitePath);
            try
            {
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllText(file, "Touch this file to reload the cached settings." + Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                StaticFun.WriteErrorLog(ex, "DataCache: " + file);
            }
            return file;
        }

        /// <summary>The cached object, or null.</summary>
        public static object GetCache(string key)
        {
            return HttpRuntime.Cache[key];
        }

        /// <summary>
        /// Caches obj for the given seconds; with a sliding expiration other than
        /// NoSlidingExpiration it stays instead until unused for that long. A null obj removes the key.
        /// </summary>
        public static void SetCacheSecond(string key, object obj, int seconds, TimeSpan slidingExpiration)
        {
            if (obj == null) { HttpRuntime.Cache.Remove(key); return; }
            if (slidingExpiration > TimeSpan.Zero)
                HttpRuntime.Cache.Insert(key, obj, null, Cache.NoAbsoluteExpiration, slidingExpiration);
            else
                HttpRuntime.Cache.Insert(key, obj, null, DateTime.Now.AddSeconds(seconds), Cache.NoSlidingExpiration);
        }

        /// <summary>Caches obj until the file changes. A null obj removes the key.</summary>
        public static void SetCacheDepFile(string key, object obj, string file)
        {
            if (obj == null) { HttpRuntime.Cache.Remove(key); return; }
            HttpRuntime.Cache.Insert(key, obj, new CacheDependency(file));
        }
    }

    /// <summary>The application cache read as T (index_ctrl1 reads a DataTable).</summary>
    public static class DataCache<T> where T : class
    {
        /// <summary>The cached object as T; null when missing or of another type.</summary>
        public static T GetCache(string key)
        {
            return HttpRuntime.Cache[key] as T;
        }
    }
}
