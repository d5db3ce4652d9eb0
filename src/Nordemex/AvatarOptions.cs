/*
 * A serializable avatar list with lookup by id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Template.Nordemex
{
    [System.Serializable]
    public class AvatarOptions
    {
        [System.Serializable]
        public class Avatar
        {
            public int id;
            public string name;
            public int order;
            public Sprite sprite;
        }

        public List<Avatar> avatars = new List<Avatar>();

        public Avatar ReturnAvatarById(int id)
        {
            // Returns the first avatar with this id, or null when none matches; order plays no
            // part here.
            return avatars.FirstOrDefault(avatar => avatar.id == id);
        }
    }
}
