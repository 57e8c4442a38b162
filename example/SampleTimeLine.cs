/*
 * Builds the example window's timeline as six named items, each a TimeLineItem wrapping the
 * content that one property panel edits. Create fills each content model inline and passes it
 * through Item, which sets the item's kind, its length in frames and its maximum. Frame ranges
 * include both ends, so In 0 and Out 249 span the video's 250 frames. Entry's speed and audio
 * edits recompute lengths from the same numbers, as Out - In + 1 and from In and Out. MainWindow
 * shows the list in this order and treats the Caption and Element items as the preview's overlay
 * items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MovieMaker.Models;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.PropertyEffects;
using MovieMaker.UICommon.Helper;

namespace MovieMaker.Example
{
    /// <summary>
    /// Six items of a timeline, one of each kind that has a panel. Frames are at 25 per second.
    /// </summary>
    internal static class SampleTimeLine
    {
        /// <summary>
        /// Each call builds new models and copies the caption's template again; MainWindow calls it
        /// once per window and keeps the list.
        /// </summary>
        public static List<KeyValuePair<string, ITimeLineItem>> Create()
        {
            // The caption is made ahead of the list so that its template can be copied under its
            // ID before the list is returned; the template is read from caption-template.HTML in
            // the program's base directory.
            var caption = new AddClipContent
            {
                ID = "caption1",
                In = "0",
                Out = "124",
                RawModel = new MaterialModel { ID = "lower-third", DisplayName = "Lower third", Category = "captions", FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "caption-template.HTML") }
            };
            // A caption added to the timeline gets its template as its own HTML files.
            FileHelper.CopyHtml(caption.RawModel, caption.ID);

            // One material object serves as both the music clip's own RawModel and its ClipData's.
            // Entry's music edit reads the fade range from ClipData's In and Out, 0 and 749, while
            // the fades and the volume live in Effects.
            var song = new MaterialModel { ID = "song", DisplayName = "Song", Category = "music", HasAudio = true };

            // The video's AttributeInfo is filled because the colour and rotation edits write into
            // it. ApplyBasic removes only filters and motion filters that the edit did not choose,
            // so the untyped volume effect stays, and ApplyAudio finds it by its title to set the
            // gain. The music's fades cover frames 0 to 49 and 700 to 749, 50 frames each, the
            // ranges ApplyAudio rebuilds from 50 fade frames. The element's transform of 0.25 and
            // -0.2 is what the animation edit later overwrites.
            return new List<KeyValuePair<string, ITimeLineItem>>
            {
                Item("Video with sound", TimeLineItemType.Media, 250, new AddClipContent
                {
                    ID = "video1",
                    In = "0",
                    Out = "249",
                    Resource = "beach.mp4",
                    AttributeInfo = new EffectAttributeModel(),
                    RawModel = new MaterialModel { ID = "beach", DisplayName = "Beach", Category = "videos", HasAudio = true, Width = 1920, Height = 1080 },
                    EffectIds =
                    {
                        new EffectModel { Title = "volume", In = "0", Out = "249", Property = { ["gain"] = "0.8" }, RawModel = new MaterialModel { ID = "volume", DisplayName = "Volume" } },
                        new EffectModel { Title = "warm", In = "0", Out = "249", RawModel = new MaterialModel { ID = "warm", DisplayName = "Warm", _Type = MaterialType.Filter } },
                        new EffectModel { Title = "zoom", In = "0", Out = "249", RawModel = new MaterialModel { ID = "zoom", DisplayName = "Slow zoom", _Type = MaterialType.MotionFilter } }
                    }
                }),
                Item("Picture", TimeLineItemType.Media, 125, new AddClipContent
                {
                    ID = "picture1",
                    In = "0",
                    Out = "124",
                    RawModel = new MaterialModel { ID = "hills", DisplayName = "Hills", Category = MediaType.Pictures, Width = 1600, Height = 900 }
                }),
                Item("Music", TimeLineItemType.Sound, 750, new AudioClipContent
                {
                    ID = "music1",
                    RawModel = song,
                    ClipData = new AddClipContent { ID = "music1", In = "0", Out = "749", RawModel = song },
                    Effects =
                    {
                        new EffectModel { Title = "volumefadein", In = "0", Out = "49" },
                        new EffectModel { Title = "volumefadeout", In = "700", Out = "749" },
                        new EffectModel { Title = "volume", In = "0", Out = "749", Property = { ["gain"] = "0.5" } }
                    }
                }),
                Item("Transition", TimeLineItemType.Transition, 25, new AddTransitionContent
                {
                    ID = "transition1",
                    TransitionType = TransitionType.FadeThrough,
                    Duration = 1,
                    RawModel = new MaterialModel { ID = "fade", DisplayName = "Fade through black" }
                }),
                Item("Caption", TimeLineItemType.TextResoure, 125, caption),
                Item("Element", TimeLineItemType.LocalResoure, 125, new AddClipContent
                {
                    ID = "element1",
                    In = "0",
                    Out = "124",
                    AttributeInfo = new EffectAttributeModel { TransformX = 0.25, TransformY = -0.2 },
                    RawModel = new MaterialModel { ID = "sticker", DisplayName = "Sticker", Category = "elements", Width = 400, Height = 300 }
                })
            };
        }

        /// <summary>
        /// Pairs the display name with a TimeLineItem. Maximum is four times the duration, so the
        /// 250-frame video gets 1000. Duration has to match the content's frame range, since
        /// Entry's edits shift Out by the difference from it.
        /// </summary>
        private static KeyValuePair<string, ITimeLineItem> Item(string name, TimeLineItemType type, int duration, ContentBase content)
        {
            // The picture shows that coupling: with Out 124 and Duration 125, an edit to 250
            // frames moves Out to 124 + 250 - 125 = 249 and sets Duration to 250.
            return new KeyValuePair<string, ITimeLineItem>(name, new TimeLineItem
            {
                TimeLineItemType = type,
                Duration = duration,
                Maximum = duration * 4,
                ContentData = content
            });
        }
    }
}
