namespace PelteLin
{
    // 프로젝트 공용 상수
    public static class ProjectConst
    {
        /// <summary>
        /// Values of "status" in the server's replies.
        /// </summary>
        public const string REST_RESULT_OK = "ok";
        public const string REST_RESULT_NG = "ng";
    }
}
