/*
 * Keeps a ParticleLayer drawn in step with the NGUI widget above it: a callback registered with
 * the parent panel copies the widget draw call's render queue plus m_addNum, and its sorting
 * order, onto the layer.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleLayer))]
[ExecuteInEditMode]
public class AddToNGUIRenderQueue : MonoBehaviour
{
    private UIPanel m_panel;
    private UIWidget m_widget;
    private ParticleLayer m_particleLayer;
    /// <summary>
    /// With a draw call queue of 3000, the default of 1 gives 3001, so the particles draw just
    /// after the widget; negative values draw them beneath it.
    /// </summary>
    [Range( -10, 10)]
    public int m_addNum = 1;

    private void Start()
    {
            m_particleLayer = transform.GetComponent<ParticleLayer>();
            m_widget = NGUITools.FindInParents< UIWidget>( gameObject );
            m_panel = NGUITools.FindInParents<UIPanel>( gameObject );

            if( m_panel != null )
            {
                m_panel.AddToRenderSort( new UIPanel.RenderQueueDeleg( UpdateQueue ) );
            }
    }

    private void UpdateQueue()
    {
        // Inactive objects keep whatever queue they last received.
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        if( m_widget != null && m_widget.drawCall != null )
        {
            int renderQueue = m_widget.drawCall.renderQueue + m_addNum;
            int sortOrder = m_widget.drawCall.sortingOrder;

            if( m_particleLayer!=null )
            {
                m_particleLayer.RenderQueue = renderQueue;
                m_particleLayer.SortingOrder = sortOrder;
            }
        }
        
    }

    private void OnDestroy()
    {
        if( m_panel != null )
        {
            m_panel.RemoveRenderSort( new UIPanel.RenderQueueDeleg( UpdateQueue ) );
        }
    }

}
