/*
 * Teaches LitJson's JsonMapper how to write common Unity value types and how to round-trip
 * System.Type as its full name. The static constructor runs Register the first time the class is
 * touched, and the registerd flag makes any later explicit Register call return at once, so each
 * exporter is added once per domain. Each exporter writes a JSON object whose member names follow
 * the Unity fields, so Vector3(1,2,3) becomes an object with x, y and z members. Only System.Type
 * gets an importer here.
 */
using System;

using UnityEngine;

using LitJson.Extensions;

namespace LitJson
{
    public static class UnityTypeBindings
    {
        /// <summary>
        /// Static and never reset, so it is shared by every caller of Register.
        /// </summary>
        static bool registerd = false;
        
        static UnityTypeBindings()
        {
            Register();
        }
        
        public static void Register()
        {
            if (registerd)
            {
                return;
            }

            // Set before any exporter is added, so a call that re-enters Register during
            // registration also returns early.
            registerd = true;
             
            #region Registration
      
            // Types are written by FullName, which carries no assembly name.
            JsonMapper.RegisterExporter(delegate(System.Type v, JsonWriter w)
            {
                w.Write(v.FullName);
            });
            
            // Type.GetType given a name without an assembly qualifier searches only the calling
            // assembly and mscorlib, so a type from another assembly written by the exporter above
            // reads back as null.
            JsonMapper.RegisterImporter(delegate(string s)
            {
                return System.Type.GetType(s);
            });

            Action<Vector2, JsonWriter> writeVector2 = (v, w) =>
            {
                w.WriteObjectStart();
                w.WriteProperty("x", v.x);
                w.WriteProperty("y", v.y);
                w.WriteObjectEnd();
            };
            JsonMapper.RegisterExporter<Vector2>((v, w) => writeVector2(v, w));

            // Kept as a local delegate so the Bounds exporter below can reuse it for both center
            // and size.
            Action<Vector3, JsonWriter> writeVector3 = (v, w) =>
            {
                w.WriteObjectStart();
                w.WriteProperty("x", v.x);
                w.WriteProperty("y", v.y);
                w.WriteProperty("z", v.z);
                w.WriteObjectEnd();
            };
            JsonMapper.RegisterExporter<Vector3>((v, w) => writeVector3(v, w));

            JsonMapper.RegisterExporter<Vector4>(delegate(Vector4 v, JsonWriter w)
            {
                w.WriteObjectStart();
                w.WriteProperty("x", v.x);
                w.WriteProperty("y", v.y);
                w.WriteProperty("z", v.z);
                w.WriteProperty("w", v.w);
                w.WriteObjectEnd();
            });
            
            JsonMapper.RegisterExporter<Quaternion>(delegate(Quaternion v, JsonWriter w)
            {
                w.WriteObjectStart();
                w.WriteProperty("x", v.x);
                w.WriteProperty("y", v.y);
                w.WriteProperty("z", v.z);
                w.WriteProperty("w", v.w);
                w.WriteObjectEnd();
            });
            
            JsonMapper.RegisterExporter<Color>(delegate(Color v, JsonWriter w)
            {
                w.WriteObjectStart();
                w.WriteProperty("r", v.r);
                w.WriteProperty("g", v.g);
                w.WriteProperty("b", v.b);
                w.WriteProperty("a", v.a);
                w.WriteObjectEnd();
            });

            // Color32 channels are bytes; the int casts write them as whole numbers from 0 to 255,
            // while the Color exporter above writes float channels.
            JsonMapper.RegisterExporter<Color32>(delegate(Color32 v, JsonWriter w)
            {
                w.WriteObjectStart();
                w.WriteProperty("r", (int)v.r);
                w.WriteProperty("g", (int)v.g);
                w.WriteProperty("b", (int)v.b);
                w.WriteProperty("a", (int)v.a);
                w.WriteObjectEnd();
            });            
            
            // Written as an object with a center and a size member, each holding a nested x, y, z
            // object: WritePropertyName emits the key and writeVector3 then supplies the value
            // object.
            JsonMapper.RegisterExporter<Bounds>(delegate(Bounds v, JsonWriter w)
            {
                w.WriteObjectStart();
                w.WritePropertyName("center");
                writeVector3(v.center, w);
                w.WritePropertyName("size");
                writeVector3(v.size, w);
                w.WriteObjectEnd();
            });
   
            JsonMapper.RegisterExporter<Rect>(delegate(Rect v, JsonWriter w)
            {
                w.WriteObjectStart();
                w.WriteProperty("x", v.x);
                w.WriteProperty("y", v.y);
                w.WriteProperty("width", v.width);
                w.WriteProperty("height", v.height);
                w.WriteObjectEnd();
            });    
            
            JsonMapper.RegisterExporter<RectOffset>(delegate(RectOffset v, JsonWriter w)
            {
                w.WriteObjectStart();
                w.WriteProperty("top", v.top);
                w.WriteProperty("left", v.left);
                w.WriteProperty("bottom", v.bottom);
                w.WriteProperty("right", v.right);
                w.WriteObjectEnd();
            });
            #endregion
        }
    }
}
