/*
 * Gives typed properties over a string-keyed dictionary of screen parameters. Each property reads
 * and writes one fixed key, enum properties are kept as their int values, and every read goes
 * through GetValue with the property's type.
 */
using System.Collections.Generic;

namespace Lorderix.StoryIndices
{
    /// <summary>
    /// Where the story index screen is: typed access to the keys StoryIndexController.GenerateParameter copies.
    /// </summary>
    public class ViewParameters : Dictionary<string, object>
    {
        public ViewParameters()
        {
        }

        /// <summary>
        /// Copies the given entries into this dictionary, so adding, removing or replacing keys on
        /// either side does not affect the other; a null argument throws ArgumentNullException.
        /// </summary>
        public ViewParameters(Dictionary<string, object> parameters) : base(parameters)
        {
        }

        public TopCategory TopCategory
        {
            // The stored int is cast with no range check, so an id such as 5 gives a TopCategory
            // value that is none of Main, Sub or Character.
            get { return (TopCategory)this.GetValue<int>("top_category_id"); }
            set { this["top_category_id"] = (int)value; }
        }

        public StoryType StoryType
        {
            get { return (StoryType)this.GetValue<int>("story_type_id"); }
            set { this["story_type_id"] = (int)value; }
        }

        public int StoryPeriodTypeId
        {
            get { return this.GetValue<int>("story_period_type_id"); }
            set { this["story_period_type_id"] = value; }
        }

        public int CharacterId
        {
            get { return this.GetValue<int>("character_id"); }
            set { this["character_id"] = value; }
        }

        public string CharacterName
        {
            get { return this.GetValue<string>("character_name"); }
            set { this["character_name"] = value; }
        }

        public int ChapterId
        {
            get { return this.GetValue<int>("chapter_id"); }
            set { this["chapter_id"] = value; }
        }

        public string ChapterName
        {
            get { return this.GetValue<string>("chapter_name"); }
            set { this["chapter_name"] = value; }
        }
    }
}
