/*
 * JSON shapes for the student listing: the wrapper reads the GET_STUDENTS_RESPONSE object, holding
 * students with member id, name and last name plus a return code and message.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Dalvovo.Application.Services.Telematics
{
    [Serializable]
    public class Student
    {
        public string MEMBER_ID { get; set; }
        public string NAME { get; set; }
        public string LAST_NAME { get; set; }
    }

    [Serializable]
    public class GetStudentsResponse
    {
        public List<Student> STUDENTS { get; set; }
        public int RETURN_CODE { get; set; }
        public string RETURN_MESSAGE { get; set; }
    }

    [Serializable]
    public class GetStudentsResponseWrapper {
        [JsonProperty("GET_STUDENTS_RESPONSE")]
        public GetStudentsResponse Response { get; set; }
    }

}
