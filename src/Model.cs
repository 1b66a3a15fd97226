/*
 * Writes colours into the colour arrays of up to four primitives, treating them as one index
 * space. The first part covers m_prTP, followed by m_prQP when it exists, and otherwise by m_prTN
 * and then m_prQN. m_clr holds colour and index pairs that are applied in one pass.
 */
using Microsoft.VisualC;

class Model
{
    public Group m_gr;
    public Primitive m_prTN, m_prTP, m_prQN, m_prQP;
    public int[] m_clr;

    public void setColor(int[] ia)
    {
        m_clr = ia;
    }

    public void useColor(int n,int c)
    {
        if(m_prTP != null){
            int l = m_prTP.size();
            if(n < l){
                m_prTP.getColorArray()[n] = c;
                return;
            }
            // Subtracting the size of the earlier primitive makes n local to the next one.
            n -= l;
        }
        if(m_prQP != null){
            m_prQP.getColorArray()[n] = c;
        }else{
            if(m_prTN != null){
                int l = m_prTN.size();
                if(n < l){
                    m_prTN.getColorArray()[n] = c;
                    return;
                }
                n -= l;
            }
            if(m_prQN != null){
                m_prQN.getColorArray()[n] = c;
            }
        }
    }

    public void useColor(int d)
    {
        int n;
        for(n=0; n<m_clr.Length; n+=2){
            int c = m_clr[n]; int i = m_clr[n + 1];
            // A negative index makes the pair apply to its own position, n/2.
            if(i < 0) useColor(n/2, c);
            else useColor(i, c);
        }
    }
}
