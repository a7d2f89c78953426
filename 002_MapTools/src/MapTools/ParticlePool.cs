/*
 * Keeps a static free list of QuickParticle objects so particles are reused instead of allocated
 * each time. Init must run before SpawnParticle because it stores the container that new particles
 * are built with and fills the list. SpawnParticle takes a particle from the end of the list, and
 * ReturnToPool appends it back.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RenderLibrary;
using Microsoft.Xna.Framework.Input;
using Renderer;
using Renderer3D;
using Microsoft.Xna.Framework.Media;

namespace MapTools
{
  //Having loads of bullets instantiated and destroyed decreases performance. So we pool them. Pooling them is still faster than new instantiation...
  public static class ParticlePool
  {
    private static List<QuickParticle> m_pool; //Particle pool

    private static ObjectContainer m_container;
    public static void Init(ObjectContainer container){
      m_container = container;
      if(m_pool == null){
        m_pool = new List<QuickParticle>(4000);
      }
      // Counts up from the current size, so a second Init call only tops the pool back up to 2000
      // instead of adding another 2000.
      for(int i = m_pool.Count; i < 2000;i++){
        m_pool.Add(new QuickParticle(container));
      }
    }

    public static QuickParticle SpawnParticle(Color c,Vector2 vel, float startScale)
    {
      // An empty pool grows by one particle rather than failing, so the pool can end up above its
      // initial size once those particles are returned.
      if (m_pool.Count == 0)
      {
        m_pool.Add(new QuickParticle(m_container));
      }
      // Taking from the end keeps RemoveAt cheap, because no elements have to shift.
      QuickParticle e = m_pool.Last();
      m_pool.RemoveAt(m_pool.Count - 1);
      e.Init(c, m_container,vel, startScale);

      return e;
    }

    public static void ReturnToPool(QuickParticle e)
    {
      m_pool.Add(e);
    }
  }
}
