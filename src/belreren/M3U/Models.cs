/*
 * Data shapes for channel lists: M3UEntry holds a name, a playable URL and EPG text, while
 * MagGenre and XtreamCategory map JSON ids and titles through JsonProperty names. Each ToString
 * returns the display name, so lists bound to these objects show that text.
 */
using Newtonsoft.Json;

namespace belreren.M3U.Models
{
    public class M3UEntry
    {
        public string Name { get; set; }

        public string Url { get; set; }

        public string Epg { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class MagGenre
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        public override string ToString()
        {
            return Title;
        }
    }
}

namespace belreren.M3U.Xtream.Entities
{
    public class XtreamCategory
    {
        [JsonProperty("category_id")]
        public string CategoryId { get; set; }

        [JsonProperty("category_name")]
        public string CategoryName { get; set; }

        public override string ToString()
        {
            return CategoryName;
        }
    }
}
