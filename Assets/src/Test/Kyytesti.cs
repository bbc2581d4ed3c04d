/*
 * Two plain data classes that keep values in protected fields exposed through virtual get/set
 * properties, so subclasses can override each accessor. Kyytesti holds a name, an effect and an
 * id. Testitaulu holds a name, a description, a power, _qwe and an id. Neither argument
 * constructor sets the id, so it stays 0 until _ID is assigned. The parameterless constructors
 * leave strings null and numbers 0.
 */
using System;
using Test;
using Exception = System.Exception;

namespace Test
{
    public class Kyytesti
    {
        protected string _name;
        protected int _effect;
        protected int _id;

        public Kyytesti() {}
        /// <summary>
        /// _id is not an argument and keeps its default of 0.
        /// </summary>
        public Kyytesti(string name, int effect) // sets the specifics to the card
        {
            _name = name;
            _effect = effect;
        }

        public virtual int _ID {
            get { return this._id; }
            set { this._id = value; } 
        }
        public virtual string _Name {
            get { return this._name; }
            set { this._name = value; } 
        }

        public virtual int _Effect
        {
            get { return this._effect; }
            set { this._effect = value; }
        }
    }

    public class Testitaulu
    {
        protected string _name;
        protected string _desc;
        protected int _power;
        protected int _qwe;
        protected int _id;

        public Testitaulu() {}
        /// <summary>
        /// Like Kyytesti's constructor, this leaves _id at 0 until the _ID setter is used.
        /// </summary>
        public Testitaulu(string name, string desc, int power, int qwe) // sets the specifics to the card
        {
            _name = name;
            _desc = desc;
            _power = power;
            _qwe = qwe;
        }

        public virtual int _ID {
            get { return this._id; }
            set { this._id = value; } 
        }
        public virtual string _Name {
            get { return this._name; }
            set { this._name = value; } 
        }
        public virtual string _Desc {
            get { return this._desc; }
            set { this._desc = value; } 
        }
        public virtual int _Power {
            get { return this._power; }
            set { this._power = value; } 
        }
        
        /// <summary>
        /// Plain accessor for _qwe with no checks; any int is stored as given.
        /// </summary>
        public virtual int _Qwe
        {
            get { return this._qwe; }
            set { this._qwe = value; }
        }
    }
}
