using System.ComponentModel;

namespace CommonLibrary
{
    /// <summary>
    /// Description texts are what the interface shows; DMX_OFF shares the "Unassigned" text with
    /// UNASSIGNED, so the two cannot be told apart by their text.
    /// </summary>
    public enum DmxModes
    {
        [Description( "Unassigned" )]
        UNASSIGNED,

        [Description( "DMX->DMX (DMX Through)" )]
        DMX_THROUGH,

        [Description( "ArtNet->DMX" )]
        ARTNET_TO_DMX,

        [Description( "Etherlight Browser->DMX" )]
        LANTEVIO_TO_DMX,
        
        [Description( "DMX->ArtNet" )]
        DMX_TO_ARTNET,
        
        [Description( "sACN->DMX" )]
        sACN_TO_DMX,
        
        [Description( "DMX->sACN" )]
        DMX_TO_sACN,

        [Description("Unassigned")]
        DMX_OFF
    }
}
