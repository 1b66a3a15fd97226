// Stand-in for the DoJa 3D option (com.nttdocomo.opt.ui.j3d): Primitive, Group, Transform,
// Object3D and Vector3D with the arrays and calls the game makes on them. Nothing is drawn
// here; the renderer stand-in (Generated.OpenGL) takes the primitives.
namespace com.nttdocomo.opt.ui.j3d
{
    public class Vector3D
    {
        public float m_x, m_y, m_z;

        public Vector3D(int x, int y, int z) { m_x = x; m_y = y; m_z = z; }

        public void cross(Vector3D v)
        {
            float x = m_y * v.m_z - m_z * v.m_y;
            float y = m_z * v.m_x - m_x * v.m_z;
            float z = m_x * v.m_y - m_y * v.m_x;
            m_x = x; m_y = y; m_z = z;
        }

        public float getX() { return m_x; }
        public float getY() { return m_y; }
        public float getZ() { return m_z; }
    }
}

namespace com.nttdocomo.opt.ui.j3d.graphics3d
{
    public class Object3D
    {
    }

    public class Transform
    {
    }

    public class Group : Object3D
    {
    }

    // type: 3 三角形, 4 四角形。配列は面ごとの色・法線、頂点ごとの座標・テクスチャ座標
    public class Primitive : Object3D
    {
        int m_iType;
        int m_iSize;
        int[] m_iaVertex;
        int[] m_iaNormal;
        int[] m_iaColor;
        int[] m_iaTexCoord;
        public int m_iTexH = 256;

        public Primitive(int type, int attr, int count)
        {
            m_iType = type;
            m_iSize = count;
            // attr is ignored. All four arrays are always made: normals and colors per face,
            // coordinates and texture coordinates per vertex. DoJa's Primitive chooses and sizes
            // them by its attribute flags.
            m_iaVertex = new int[count * type * 3];
            m_iaNormal = new int[count * 3];
            m_iaColor = new int[count];
            m_iaTexCoord = new int[count * type * 2];
        }

        public int getPrimitiveType() { return m_iType; }
        public int size() { return m_iSize; }
        public int[] getVertexArray() { return m_iaVertex; }
        public int[] getNormalArray() { return m_iaNormal; }
        public int[] getColorArray() { return m_iaColor; }
        public int[] getTextureCoordArray() { return m_iaTexCoord; }

        // 長さ 4096 に正規化
        public static void normalize(int[] a, int off)
        {
            double l = System.Math.Sqrt((double)a[off] * a[off] + (double)a[off + 1] * a[off + 1] + (double)a[off + 2] * a[off + 2]);
            if (l == 0) return;
            for (int i = 0; i < 3; i++) a[off + i] = (int)(a[off + i] * 4096 / l);
        }
    }
}
