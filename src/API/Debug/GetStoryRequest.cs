/*
 * Describes a debug GET to debug/stories/get_story that names one story by the file path string it
 * sends as story_file_path.
 */
namespace Lorderix.API.Debug
{
    public sealed class GetStoryRequest : ServerRequest
    {
        public GetStoryRequest(string storyFilePath)
        {
            // The path is set without validation.
            RequestParameter.Set("story_file_path", storyFilePath);
        }

        public override string RequestPath
        {
            get
            {
                return "debug/stories/get_story";
            }
        }

        public override MethodType MethodType
        {
            get
            {
                return MethodType.GET;
            }
        }
    }
}
