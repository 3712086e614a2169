/*
 * Names the routing and output modes a DMX port can take, each tagged with a Description attribute
 * that holds its display text.
 */
using System.ComponentModel;

namespace CommonLibrary
{
    public enum DmxModes
    {
        /// <summary>
        /// No member has an explicit value, so each value is its position counted from zero;
        /// inserting or reordering members shifts every later value.
        /// </summary>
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

        /// <summary>
        /// DMX_OFF has the same Description text as UNASSIGNED, so the two cannot be told apart by
        /// their display text.
        /// </summary>
        [Description("Unassigned")]
        DMX_OFF,

        [Description( "DMX Input" )]
        DMX_INPUT,

        [Description( "DMX stream not available" )]
        DMX_STREAM_NOT_AVAILABLE,

        [Description( "Unknown" )]
        UNKNOWN,

        [Description( "DMX Modulation Receiver" )]
        DMX_MODULATION_RECEIVER,

        [Description( "DMX Out, 16 bit personality" )]
        OUT_PERSONALITY_16_BIT,

        [Description( "DMX Out, 8 bit personality" )]
        OUT_PERSONALITY_8_BIT,

        [Description( "DMX Out, 8 bit expandable personality" )]
        OUT_PERSONALITY_8_BIT_EXPANDABLE,

        [Description( "DMX Out, 8 bit expandable personality, merge max" )]
        OUT_PERSONALITY_8_BIT_EXPANDABLE_MERGE_MAX,

        [Description( "DMX Out, 8 bit expandable personality, merge LTP" )]
        OUT_PERSONALITY_8_BIT_EXPANDABLE_MERGE_LTP,

        [Description( "DMX Out, 16 bit expandable personality" )]
        OUT_PERSONALITY_16_BIT_EXPANDABLE
    }
}
